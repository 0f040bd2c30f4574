/*
 * Shows a borderless, always-on-top window with one red stop button while a test runs on the
 * controller, and polls the controller on each timer1 tick. run_Test picks the query: 1–2 read
 * eight 16-bit channel values, 5–6 read sequence commands, and 7–8 read eight blocks of six
 * sequence values. The caller must set Controller_Com, Data_Ctrl, textBox_Cmd, textBox_Time,
 * trackBar_Cmd, run_Test and Test_Nr, and enable timer1, because the constructor clears them and
 * stops the timer. A reply that marks the end sets Close_run and closes the dialog with OK. A key
 * press or the button closes it with Abort.
 */
#region Using directives

using System;
using System.Resources;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
#endregion


namespace FahrwerksControllerSetup
{
	/// <summary>
	/// Zusammenfassung für Test_run_Dialog.
	/// </summary>
	public class Test_run_Dialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Clicking this button, or pressing Enter or Escape, closes the dialog with Abort, because
		/// the button carries DialogResult Abort and is both AcceptButton and CancelButton.
		/// </summary>
		public System.Windows.Forms.Button button1;
		public System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;
		public Ctrl_Com Controller_Com;
		public FCS_Daten Data_Ctrl;
		public TextBox textBox_Cmd;
		public TextBox textBox_Time;
		public TrackBar trackBar_Cmd;
		public int run_Test;
		/// <summary>
		/// Holds one flag per sequence (0–5) in modes 7/8, so that sequence's end line is written
		/// only once even when later polls still report zero.
		/// </summary>
		public bool[] Seq_End;
		public bool Close_run;
		/// <summary>
		/// Counts ticks, so elapsed seconds are Laufzeit * Interval / 1000; for example, 25 ticks
		/// at 200 ms show "5.0".
		/// </summary>
		public uint Laufzeit;
		public int Test_Nr;
		public string[] Info_Text;
		private int ctrl_data_alt=0;
		private int track_output;


		public Test_run_Dialog()
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung.
			//
			InitializeComponent();
			Controller_Com=null;
			Data_Ctrl=null;
			textBox_Cmd=null;
			trackBar_Cmd=null;
			// The tick handler reads these texts by index; indexes 0 and 14–19 are never set and
			// stay null.
			Info_Text=new String[20];
			Info_Text[1]="Test Kanal";
			Info_Text[2]="Test Sequenz";
			Info_Text[3]="Test alle Sequenzen";
			Info_Text[4]="einfahren";
			Info_Text[5]="ausfahren";
			Info_Text[6]="vom Benutzer abgebrochen!";
			Info_Text[7]="nach {0:F} sek. beendet";
			Info_Text[8]="nach {0:F} sek. durch Zeitüberschreitung beendet";
			Info_Text[9]="Sequenz";
			Info_Text[10]="Befehl";
			Info_Text[11]="gestartet";
			Info_Text[12]="???";
			Info_Text[13]="!!! Fehler in den Daten vom Controller";
			Close_run=false;
			run_Test=0;
			timer1.Enabled=false;
			Seq_End=new Boolean[6];
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form-Designer generierter Code
		/// <summary>
		/// Builds the display text for a command from its number. The low nibble gives the channel,
		/// with 8–15 folded to 0–7. For example, 0x1A gives channel 2, shown as "(Ch3)", and since
		/// 0x1A is above 0x17 it gets Info_Text[5]. In the 0x20–0x2f range only channels 0–3 are
		/// valid, so 0x24 gives "Fehler SK-Nr". Command 0x38 formats cmd_data/10.
		/// </summary>
		private string Get_Seq_Cmd_txt(int cmd_nr, int cmd_data)
		{
			string s=null;
			int kanalnr;

			kanalnr=cmd_nr & 0xf;
			if(kanalnr>=8)
			{
				kanalnr-=8;
			}
			if(cmd_nr>=0x10 && cmd_nr<=0x1f)
			{
				if(kanalnr>=0 && kanalnr<=7) s=Data_Ctrl.K_Bezeichnung[kanalnr]+" (Ch"+(kanalnr+1)+") ";
				else s="Fehler Kanal-Nr";
				if(cmd_nr<=0x17) s+=Info_Text[4];
				else             s+=Info_Text[5];
			}
			else if(cmd_nr>=0x20 && cmd_nr<=0x2f)
			{
				if(kanalnr>=0 && kanalnr<=3) s=Data_Ctrl.SK_Bezeichnung[kanalnr]+" (SK"+(kanalnr+1)+") ";
				else s="Fehler SK-Nr";
				if(cmd_nr<=0x27) s+=Info_Text[4];
				else             s+=Info_Text[5];
			}
			else
			{
				switch(cmd_nr)
				{
				case 0x38:
					s=String.Format(Info_Text[12],(float)(cmd_data/10.0));
					break;
				default:
					s="unbekannt";
					break;
				}
			}
			return s;
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.button1 = new System.Windows.Forms.Button();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.BackColor = System.Drawing.Color.Red;
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Abort;
			this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 20.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Italic | System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((Byte)(0)));
			this.button1.ForeColor = System.Drawing.Color.White;
			this.button1.Location = new System.Drawing.Point(3, 3);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(173, 101);
			this.button1.TabIndex = 1;
			this.button1.Text = "Test stoppen";
			this.button1.UseVisualStyleBackColor = false;
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// Test_run_Dialog
			// 
			this.AcceptButton = this.button1;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.button1;
			this.ClientSize = new System.Drawing.Size(179, 109);
			this.ControlBox = false;
			this.Controls.Add(this.button1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.Location = new System.Drawing.Point(80, 90);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Test_run_Dialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "Test_run_Dialog";
			this.TopMost = true;
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.Test_run_Dialog_KeyPress);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// KeyPreview is true, so any key pressed in the form stops the timer and closes it with
		/// Abort.
		/// </summary>
		private void Test_run_Dialog_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			timer1.Enabled=false;
			DialogResult=DialogResult.Abort;
			Close();
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			bool all_seq_end=true;
			int i;
			string s=null;
			byte[] data=null;

			data=new byte[512];
			// The timer is stopped at the start of each tick, and each branch starts it again only
			// when polling should go on.
			timer1.Enabled=false;
			s=String.Format("{0:F1}",((float)Laufzeit*(float)timer1.Interval)/1000.0);
			textBox_Time.Text=s;
			s="";
			switch(run_Test)
			{
			case 0:
				break;
			case 1:
			case 2:
			{
				int data_len;

				// If the reply length is zero or negative, nothing was received, and the timer is
				// simply started again for a retry.
				data_len=Controller_Com.Command_Raw_Data2((int)Controller_Com_Command.Get_sk_cmd,data);
				if(data_len==0) timer1.Enabled=true;
				else if(data_len<0) timer1.Enabled=true;
				else
				{
					for(i=0;i<8;++i)
					{
						int ctrl_data;

						// Reads a big-endian byte pair: for example, 0x0B and 0x0C give 2828.
						ctrl_data=(data[(i*2)] *0x100)+data[(i*2)+1];
						// A zero value ends the test; setting i to 8 leaves the loop after closing
						// the dialog.
						if(ctrl_data==0)
						{
							run_Test=0;
							timer1.Enabled=false;
							s+=Info_Text[1]+" "+(Test_Nr+1)+
								String.Format(" "+Info_Text[7]+"\r\n",((float)Laufzeit*(float)timer1.Interval-2+(float)(i/2))/1000.0);
							Close_run=true;
							DialogResult=DialogResult.OK;
							Close();
							i=8;
						}
						else if(ctrl_data==0xffff)
						{
							run_Test=0;
							timer1.Enabled=false;
							s+=Info_Text[1]+" "+(Test_Nr+1)+
								String.Format(" "+Info_Text[8]+"\r\n",((float)Laufzeit*(float)timer1.Interval-2+(float)(i/2))/1000.0);
							Close_run=true;
							DialogResult=DialogResult.OK;
							Close();
							i=8;
						}
						else if(ctrl_data>1400 && ctrl_data<4600)
						{
							trackBar_Cmd.Value=ctrl_data;
							timer1.Enabled=true;
						}
						else
						{
							s+=Info_Text[13]+"\r\n";
							timer1.Enabled=true;
						}
					}
				}
				break;
			}
			case 5:
			case 6:
			{
				int data_len=Controller_Com.Command_Raw_Data2((int)Controller_Com_Command.Fw_sk_cmd,data);

				if(data_len==0) timer1.Enabled=true;
				else if(data_len<0) timer1.Enabled=true;
				else
				{
					for(i=0;i<8;++i)
					{
						int ctrl_data;

						ctrl_data=(data[(i*2)]<<8)+data[(i*2)+1];
						if(ctrl_data==0)
						{
							run_Test=0;
							timer1.Enabled=false;
							s+=Info_Text[2]+" "+(Test_Nr+1)+
								String.Format(" "+Info_Text[7]+"\r\n",((float)Laufzeit*(float)timer1.Interval-2+(float)(i/2))/1000.0);
							Close_run=true;
							DialogResult=DialogResult.OK;
							Close();
							i=8;
						}
						else if(ctrl_data==0xffff)
						{
							// In sequence mode, 0xffff only means nothing has finished yet, so
							// polling goes on.
							timer1.Enabled=true;
						}
						else
						{
							String ctrl_text;

							// The high byte is passed as the command number and the low byte as
							// its data.
							ctrl_text=Get_Seq_Cmd_txt(data[(i*2)],data[(i*2)+1]);
							s+=String.Format("{0:F1}: ",((float)Laufzeit*(float)timer1.Interval)/1000.0);
							s+=Info_Text[9]+" "+(Test_Nr+1)+", "+Info_Text[10]+": "+ctrl_text+" "+Info_Text[11]+"\r\n";
							timer1.Enabled=true;
						}
					}
				}
				break;
			}
			case 7:
			case 8:
			{
				int data_len=Controller_Com.Command_Raw_Data2((int)Controller_Com_Command.Fw_Seq_cmd,data);

				if(data_len==0) timer1.Enabled=true;
				else if(data_len<0) timer1.Enabled=true;
				else
				{
					for(int seq=0;seq<8;++seq)
					{
						all_seq_end=true;
						for(i=0;i<6;++i)
						{
							// Each block is 12 bytes long and holds six values; for example, block
							// 1, value 2 sits at bytes 16 and 17.
							int ctrl_data=(data[(i*2)+(seq*12)]<<8)+data[(i*2)+(seq*12)+1];

							if(ctrl_data==0)
							{
								if(!Seq_End[i])
								{
									s+=Info_Text[9]+" "+(i+1)+
										String.Format(" "+Info_Text[7]+"\r\n",((float)Laufzeit*(float)timer1.Interval-2+(float)(i/2))/1000.0);
								}
								Seq_End[i]=true;
							}
							else if(ctrl_data==0xffff)
							{
								all_seq_end=false;
							}
							else
							{
								String ctrl_text;

								ctrl_text=Get_Seq_Cmd_txt(data[(i*2)+(seq*12)],data[(i*2)+(seq*12)+1]);
								s+=String.Format("{0:F1}: ",((float)Laufzeit*(float)timer1.Interval)/1000.0);
								s+=Info_Text[9]+" "+(i+1)+", "+Info_Text[10]+": "+ctrl_text+" "+Info_Text[11]+"\r\n";
								all_seq_end=false;
							}
						}
					}
					// When no value seen in the last block marked a sequence as still running, the
					// whole run counts as finished and the dialog closes with OK.
					if(all_seq_end)
					{
						run_Test=0;
						timer1.Enabled=false;
						s+=String.Format(Info_Text[3]+" "+Info_Text[7]+"\r\n",((float)Laufzeit*(float)timer1.Interval)/1000.0);
						Close_run=true;
						DialogResult=DialogResult.OK;
						Close();
					}
					else
					{
						timer1.Enabled=true;
					}
				}
				break;
			}
			default:
				timer1.Enabled=true;
				break;
			}
			// Text gathered during the tick is appended to the log once per tick, and Laufzeit
			// goes up after every tick, including the one that closes the dialog.
			textBox_Cmd.Text+=s;
			Laufzeit++;
		}
	}
}
