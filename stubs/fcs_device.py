#!/usr/bin/env python3
# Stand-in for the Fahrwerks-Controller (the landing-gear controller itself, a device that can't be
# had here). It opens a pseudo-terminal, links its slave at --port and answers the byte protocol of
# shared/DEVICE.md from the state it keeps, all of it computed from what the host sent.
import argparse, errno, fcntl, os, pty, select, signal, sys, termios, time, tty

p = argparse.ArgumentParser(description="stand-in Fahrwerks-Controller on a pseudo-terminal")
p.add_argument("--port", default="/dev/ttyUSB0")
p.add_argument("--version", default="1.1.0")
p.add_argument("--rc", default=None, help="text file 'PWM1 PWM2 [ERR1 ERR2]', read at each 0x08")
p.add_argument("--boot-port", default="/dev/ttyACM0")
p.add_argument("--boot-seconds", type=float, default=8.0)
args = p.parse_args()

VERSION = [int(x) for x in args.version.split(".")]
NEW_FW = (VERSION[0], VERSION[1]) >= (1, 1)
TICK = 0.1

# State, as the host wrote it.
chan = [dict(typ=0, min=3000, max=3000, mid=3000, value=0, esw=0, pos=None) for _ in range(8)]
sk = [dict(cfg=b"", on=False) for _ in range(4)]
seq = [[[], []] for _ in range(8)]
failsafe = b""
eeprom = bytearray(b"\xff" * 1024)
# The stand-in's own EEPROM layout: where each write with write_ee 1 (and every 0x09) is kept.
EE_SWITCH, EE_SK, EE_CHAN, EE_SEQ, EE_FAILSAFE = 0, 32, 64, 192, 640

links = []
master = slave = None
stream = None        # generator of packets (bytes, or None for a silent tick)
next_tick = 0.0


def open_port(path):
    global master, slave
    master, slave = pty.openpty()
    tty.setraw(slave)
    fl = fcntl.fcntl(master, fcntl.F_GETFL)
    fcntl.fcntl(master, fcntl.F_SETFL, fl | os.O_NONBLOCK)
    if os.path.lexists(path):
        os.unlink(path)
    os.symlink(os.ttyname(slave), path)
    links.append(path)


def close_port():
    global master, slave
    for path in links:
        if os.path.lexists(path):
            os.unlink(path)
    links.clear()
    for fd in (master, slave):
        if fd is not None:
            os.close(fd)
    master = slave = None


def send(data):
    try:
        os.write(master, bytes(data))
    except OSError as e:
        if e.errno not in (errno.EAGAIN, errno.EIO):
            raise


def read_byte(timeout=1.0):
    end = time.time() + timeout
    while True:
        if not select.select([master], [], [], max(0.0, end - time.time()))[0]:
            return None
        try:
            b = os.read(master, 1)
        except OSError as e:
            if e.errno in (errno.EAGAIN, errno.EIO):
                time.sleep(0.01)
                continue
            raise
        if b:
            return b[0]


def read_n(n):
    out = bytearray()
    while len(out) < n:
        b = read_byte()
        if b is None:
            return None
        out.append(b)
    return bytes(out)


def word(v):
    return bytes([(v >> 8) & 0xFF, v & 0xFF])


def write_command(cmd, payload):
    """Answers cmd + 0x80, echoes the payload and returns True when the host confirms with 00."""
    send(bytes([(cmd + 0x80) & 0xFF]) + payload)
    return read_byte() == 0


def keep(offset, payload, write_ee=True):
    if write_ee:
        eeprom[offset:offset + len(payload)] = payload


def read_seq_payload():
    """Reads the two step lists (data byte after each 0x38) and write_ee; returns raw bytes and lists."""
    raw, lists = bytearray(), []
    for _ in range(2):
        steps = []
        while True:
            b = read_byte()
            if b is None:
                return None, None
            raw.append(b)
            if b == 0:
                break
            data = 0
            if b == 0x38:
                data = read_byte()
                if data is None:
                    return None, None
                raw.append(data)
            steps.append((b, data))
        lists.append(steps)
    b = read_byte()
    if b is None:
        return None, None
    raw.append(b)
    return bytes(raw), lists


def channel_stream(k, extend):
    c = chan[k]
    target = c["max"] if extend else c["min"]
    pos = c["mid"] if c["pos"] is None else c["pos"]
    limit = (c["value"] >> 3) * 80 if c["typ"] == 1 else None   # 8 words of 10 units a tenth
    moved = 0
    while True:
        words = []
        while len(words) < 8:
            if pos == target:
                words += [0] * (8 - len(words))
                yield b"".join(word(w) for w in words)
                return
            if limit is not None and moved >= limit:
                words += [0xFFFF] * (8 - len(words))
                yield b"".join(word(w) for w in words)
                return
            step = min(10, abs(target - pos))
            pos += step if target > pos else -step
            moved += step
            c["pos"] = pos
            words.append(pos)
        yield b"".join(word(w) for w in words)


def sequence_steps(steps):
    """Per tick: the started step word, None while a pause runs or nothing starts; then 0 at the end."""
    for code, data in steps:
        yield (code << 8) | data
        if code == 0x38:
            for _ in range(data):
                yield None
    yield 0


def sequence_stream(k, extend):
    for w in sequence_steps(seq[k][1 if extend else 0]):
        yield None if w is None else word(w) + word(0xFFFF) * 7


def all_sequences_stream(extend):
    runs = [sequence_steps(seq[k][1 if extend else 0]) for k in range(6)]
    ended = [False] * 6
    while not all(ended):
        first = []
        for k in range(6):
            w = 0 if ended[k] else next(runs[k])
            if w == 0:
                ended[k] = True
            first.append(0xFFFF if w is None else w)
        rest = [0 if e else 0xFFFF for e in ended]
        yield b"".join(word(w) for w in first) + b"".join(word(w) for w in rest) * 7


def start_stream(gen):
    global stream, next_tick
    stream = gen
    next_tick = time.time() + TICK


def handle(cmd):
    global stream, failsafe
    if cmd == 0x00:
        stream = None
        send(b"\x80")
    elif cmd == 0x01:
        send(b"\x81")
    elif cmd == 0x02:
        send(bytes([0x82] + VERSION[:3]))
    elif cmd == 0x06:
        out = bytearray(b"\x86")
        for c in chan:
            value = c["value"] if c["typ"] in (1, 2) else 0
            out += bytes([c["typ"]])
            for v in (c["min"], c["max"], c["mid"]):
                out += bytes([v & 0xFF, (v >> 8) & 0xFF])
            out += (value & 0xFFFFFFFF).to_bytes(4, "little")
        send(out)
    elif cmd == 0x07:
        send(b"\x87" + bytes(eeprom))
    elif cmd == 0x08:
        vals = [0, 0, 0, 0]
        if args.rc and os.path.exists(args.rc):
            with open(args.rc) as f:
                nums = [int(x) for x in f.read().split()][:4]
            vals[:len(nums)] = nums
        send(b"\x88" + word(vals[0]) + word(vals[1]) + word(0) + word(vals[2]) + word(vals[3]))
    elif cmd == 0x09:
        payload = read_n(17 if NEW_FW else 8)
        if payload is not None and write_command(cmd, payload):
            keep(EE_SWITCH, payload)
    elif 0x18 <= cmd <= 0x1B:
        n = cmd - 0x18
        payload = read_n(7 if NEW_FW else 5)
        if payload is not None and write_command(cmd, payload):
            sk[n]["cfg"] = payload[:-1]
            keep(EE_SK + n * 8, payload[:-1], payload[-1] == 1)
    elif 0x20 <= cmd <= 0x27:
        k = cmd - 0x20
        payload = read_n(13)
        if payload is not None and write_command(cmd, payload):
            c = chan[k]
            c["typ"] = payload[0]
            c["min"], c["max"], c["mid"] = (int.from_bytes(payload[i:i + 2], "big") for i in (1, 3, 5))
            c["value"] = int.from_bytes(payload[7:11], "big", signed=True)
            c["esw"] = payload[11]
            keep(EE_CHAN + k * 16, payload[:-1], payload[-1] == 1)
    elif 0x28 <= cmd <= 0x2F:
        k = cmd - 0x28
        raw, lists = read_seq_payload()
        if raw is not None and write_command(cmd, raw):
            seq[k] = lists
            keep(EE_SEQ + k * 52, raw[:-1], raw[-1] == 1)
    elif 0x30 <= cmd <= 0x48:
        d = read_byte()
        if d is not None and write_command(cmd, bytes([d])):
            if cmd < 0x38:
                start_stream(channel_stream(cmd - 0x30, d == 1))
            elif cmd < 0x40:
                start_stream(sequence_stream(cmd - 0x38, d == 1))
            elif cmd < 0x44:
                sk[cmd - 0x40]["on"] = (d == 0)
            elif cmd == 0x48:
                start_stream(all_sequences_stream(d == 1))
    elif cmd == 0x49:
        payload = read_n(4)
        if payload is not None and write_command(cmd, payload):
            failsafe = payload[:-1]
            keep(EE_FAILSAFE, payload[:-1], payload[-1] == 1)


def bootloader():
    """The host asked for a reset (1200 baud): leave the port, show the bootloader, come back."""
    global stream
    stream = None
    close_port()
    time.sleep(0.5)
    if args.boot_port:
        open_port(args.boot_port)
        end = time.time() + args.boot_seconds
        while time.time() < end:
            if select.select([master], [], [], 0.1)[0]:
                try:
                    os.read(master, 256)     # the bootloader stays silent
                except OSError:
                    pass
        close_port()
    else:
        time.sleep(args.boot_seconds)
    open_port(args.port)


def main():
    global stream, next_tick
    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
    open_port(args.port)
    try:
        while True:
            if termios.tcgetattr(master)[5] == termios.B1200:
                bootloader()
                continue
            wait = 0.05 if stream is None else max(0.0, min(0.05, next_tick - time.time()))
            if select.select([master], [], [], wait)[0]:
                b = read_byte(0)
                if b is not None:
                    handle(b)
            if stream is not None and time.time() >= next_tick:
                next_tick += TICK
                try:
                    packet = next(stream)
                    if packet is not None:
                        send(packet)
                except StopIteration:
                    stream = None
    finally:
        close_port()


if __name__ == "__main__":
    main()
