using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Management;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace DorveZa{
	public partial class Start:Form{
		private void InitializeComponent(){
			this.components=new System.ComponentModel.Container();
			this.pnlTop=new System.Windows.Forms.Panel();
			this.tbDrag=new System.Windows.Forms.TextBox();
			this.tbQuickStart=new System.Windows.Forms.TextBox();
			this.btnExit=new System.Windows.Forms.Button();
			this.spltMain=new System.Windows.Forms.Splitter();
			this.pnlButtom=new System.Windows.Forms.Panel();
			this.tcMain=new System.Windows.Forms.TabControl();
			this.tpLocal=new System.Windows.Forms.TabPage();
			this.pnlMerge=new System.Windows.Forms.Panel();
			this.dgList=new System.Windows.Forms.DataGrid();
			this.dtMerge=new System.Data.DataTable();
			this.dcMovieFile=new System.Data.DataColumn();
			this.dcFileEval=new System.Data.DataColumn();
			this.dcOrgDirName=new System.Data.DataColumn();
			this.dcCheck=new System.Data.DataColumn();
			this.dcUcThumb=new System.Data.DataColumn();
			this.dcUpload=new System.Data.DataColumn();
			this.dcFSize=new System.Data.DataColumn();
			this.dcLevel=new System.Data.DataColumn();
			this.dcHash=new System.Data.DataColumn();
			this.pnlCommandBot=new System.Windows.Forms.Panel();
			this.cbSort=new System.Windows.Forms.ComboBox();
			this.cbxShowUnreg=new System.Windows.Forms.CheckBox();
			this.cbThumb=new System.Windows.Forms.ComboBox();
			this.lblPage=new System.Windows.Forms.Label();
			this.btnPageDn=new System.Windows.Forms.Button();
			this.btnPageUp=new System.Windows.Forms.Button();
			this.spltLocal=new System.Windows.Forms.Splitter();
			this.pnlLocalFolder=new System.Windows.Forms.Panel();
			this.dgLocalFolder=new System.Windows.Forms.DataGrid();
			this.dvDirName=new System.Data.DataView();
			this.dtDirName=new System.Data.DataTable();
			this.dcDirName=new System.Data.DataColumn();
			this.dcComment=new System.Data.DataColumn();
			this.dcUcDirlist=new System.Data.DataColumn();
			this.dcNFiles=new System.Data.DataColumn();
			this.dcNUploads=new System.Data.DataColumn();
			this.dcIsSel=new System.Data.DataColumn();
			this.dgtsLocalDir=new System.Windows.Forms.DataGridTableStyle();
			this.dgtbcDirName=new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgtbcNFiles=new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgtbcComment=new System.Windows.Forms.DataGridTextBoxColumn();
			this.pnlCmd=new System.Windows.Forms.Panel();
			this.btnReLink=new System.Windows.Forms.Button();
			this.btnImgView=new System.Windows.Forms.Button();
			this.btnUpList=new System.Windows.Forms.Button();
			this.btnRefresh=new System.Windows.Forms.Button();
			this.btnDelFolder=new System.Windows.Forms.Button();
			this.btnCaptAll=new System.Windows.Forms.Button();
			this.btnAlbum=new System.Windows.Forms.Button();
			this.cbAlbum=new System.Windows.Forms.ComboBox();
			this.tpNet=new System.Windows.Forms.TabPage();
			this.tcP2P=new System.Windows.Forms.TabControl();
			this.pnlOlCmd=new System.Windows.Forms.Panel();
			this.cbxAutoDnload=new System.Windows.Forms.CheckBox();
			this.lblQStatus=new System.Windows.Forms.Label();
			this.btnDelP2P=new System.Windows.Forms.Button();
			this.btnOlRefresh=new System.Windows.Forms.Button();
			this.spltOnline=new System.Windows.Forms.Splitter();
			this.pnlOnline=new System.Windows.Forms.Panel();
			this.dgOnline=new System.Windows.Forms.DataGrid();
			this.dtOnline=new System.Data.DataTable();
			this.dcNickName=new System.Data.DataColumn();
			this.dcIp=new System.Data.DataColumn();
			this.dcNumTitle=new System.Data.DataColumn();
			this.dcListCheckSum=new System.Data.DataColumn();
			this.dcOlComment=new System.Data.DataColumn();
			this.dcStatus=new System.Data.DataColumn();
			this.dcIsOl=new System.Data.DataColumn();
			this.dcUcDirLst=new System.Data.DataColumn();
			this.dcNumDl=new System.Data.DataColumn();
			this.dcAliveMin=new System.Data.DataColumn();
			this.dgtbsOnline=new System.Windows.Forms.DataGridTableStyle();
			this.dgtbcStatus=new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgtbcAliveMin=new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgtbcNumDl=new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgtbcNickName=new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgtbcNumTitle=new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgtbcOlComment=new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgtbcIP=new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgtbcListCheckSum=new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgtbcIsOl=new System.Windows.Forms.DataGridTextBoxColumn();
			this.dgtbcUcDirList=new System.Windows.Forms.DataGridTextBoxColumn();
			this.tpConfig=new System.Windows.Forms.TabPage();
			this.cbxRecursive=new System.Windows.Forms.CheckBox();
			this.cbxShowCaptWin=new System.Windows.Forms.CheckBox();
			this.gbPathChg=new System.Windows.Forms.GroupBox();
			this.lblFromTo3=new System.Windows.Forms.Label();
			this.lblFromTo2=new System.Windows.Forms.Label();
			this.tbTo1=new System.Windows.Forms.TextBox();
			this.lblPathChg=new System.Windows.Forms.Label();
			this.tbFrom1=new System.Windows.Forms.TextBox();
			this.lblFromTo1=new System.Windows.Forms.Label();
			this.tbFrom2=new System.Windows.Forms.TextBox();
			this.tbTo2=new System.Windows.Forms.TextBox();
			this.tbTo3=new System.Windows.Forms.TextBox();
			this.tbFrom3=new System.Windows.Forms.TextBox();
			this.nudNList=new System.Windows.Forms.NumericUpDown();
			this.lblNList=new System.Windows.Forms.Label();
			this.pnlNetSetting=new System.Windows.Forms.Panel();
			this.nudMaxUp=new System.Windows.Forms.NumericUpDown();
			this.label1=new System.Windows.Forms.Label();
			this.label5=new System.Windows.Forms.Label();
			this.tbMyProfile=new System.Windows.Forms.TextBox();
			this.tbNickName=new System.Windows.Forms.TextBox();
			this.cbxIsNet=new System.Windows.Forms.CheckBox();
			this.label2=new System.Windows.Forms.Label();
			this.gbCompare=new System.Windows.Forms.GroupBox();
			this.btnComp=new System.Windows.Forms.Button();
			this.tbComp2=new System.Windows.Forms.TextBox();
			this.tbComp1=new System.Windows.Forms.TextBox();
			this.lblTimeout=new System.Windows.Forms.Label();
			this.nudTimeout=new System.Windows.Forms.NumericUpDown();
			this.linkLabel1=new System.Windows.Forms.LinkLabel();
			this.lblVer=new System.Windows.Forms.Label();
			this.lblVersion=new System.Windows.Forms.Label();
			this.cbxIsSepWmp=new System.Windows.Forms.CheckBox();
			this.cbxAutoPlayNext=new System.Windows.Forms.CheckBox();
			this.tpDebug=new System.Windows.Forms.TabPage();
			this.dataGrid1=new System.Windows.Forms.DataGrid();
			this.btnDbg=new System.Windows.Forms.Button();
			this.btnLoginDbg=new System.Windows.Forms.Button();
			this.tbDebug=new System.Windows.Forms.TextBox();
			this.dsDirList=new System.Data.DataSet();
			this.dsMerge=new System.Data.DataSet();
			this.dsOnline=new System.Data.DataSet();
			this.tmrCmd=new System.Windows.Forms.Timer(this.components);
			this.tmrRfrshOl=new System.Windows.Forms.Timer(this.components);
			this.pnlTop.SuspendLayout();
			this.pnlButtom.SuspendLayout();
			this.tcMain.SuspendLayout();
			this.tpLocal.SuspendLayout();
			this.pnlMerge.SuspendLayout();
			this.dgList.BeginInit();
			this.dtMerge.BeginInit();
			this.pnlCommandBot.SuspendLayout();
			this.pnlLocalFolder.SuspendLayout();
			this.dgLocalFolder.BeginInit();
			this.dvDirName.BeginInit();
			this.dtDirName.BeginInit();
			this.pnlCmd.SuspendLayout();
			this.tpNet.SuspendLayout();
			this.pnlOlCmd.SuspendLayout();
			this.pnlOnline.SuspendLayout();
			this.dgOnline.BeginInit();
			this.dtOnline.BeginInit();
			this.tpConfig.SuspendLayout();
			this.gbPathChg.SuspendLayout();
			this.nudNList.BeginInit();
			this.pnlNetSetting.SuspendLayout();
			this.nudMaxUp.BeginInit();
			this.gbCompare.SuspendLayout();
			this.nudTimeout.BeginInit();
			this.tpDebug.SuspendLayout();
			this.dataGrid1.BeginInit();
			this.dsDirList.BeginInit();
			this.dsMerge.BeginInit();
			this.dsOnline.BeginInit();
			this.SuspendLayout();
			// 
			// pnlTop
			// 
			this.pnlTop.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.tbDrag,
																				 this.tbQuickStart,
																				 this.btnExit});
			this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Size = new System.Drawing.Size(928, 80);
			this.pnlTop.TabIndex = 34;
			// 
			// tbDrag
			// 
			this.tbDrag.AllowDrop = true;
			this.tbDrag.BackColor = System.Drawing.Color.White;
			this.tbDrag.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbDrag.Font = new System.Drawing.Font("MS UI Gothic", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.tbDrag.MaxLength = 3276700;
			this.tbDrag.Multiline = true;
			this.tbDrag.Name = "tbDrag";
			this.tbDrag.ReadOnly = true;
			this.tbDrag.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbDrag.Size = new System.Drawing.Size(816, 80);
			this.tbDrag.TabIndex = 34;
			this.tbDrag.Text = "";
			this.tbDrag.DragDrop += new System.Windows.Forms.DragEventHandler(this.tbDrag_DragDrop);
			this.tbDrag.MouseEnter += new System.EventHandler(this.tbDrag_MouseEnter);
			this.tbDrag.DragEnter += new System.Windows.Forms.DragEventHandler(this.tbDrag_DragEnter);
			// 
			// tbQuickStart
			// 
			this.tbQuickStart.AllowDrop = true;
			this.tbQuickStart.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(192)), ((System.Byte)(255)));
			this.tbQuickStart.Dock = System.Windows.Forms.DockStyle.Right;
			this.tbQuickStart.Font = new System.Drawing.Font("MS UI Gothic", 9f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.tbQuickStart.Location = new System.Drawing.Point(816, 0);
			this.tbQuickStart.Multiline = true;
			this.tbQuickStart.Name = "tbQuickStart";
			this.tbQuickStart.Size = new System.Drawing.Size(80, 80);
			this.tbQuickStart.TabIndex = 35;
			this.tbQuickStart.Text = "Drag-In\r\n即再生";
			this.tbQuickStart.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.tbQuickStart.DragDrop += new System.Windows.Forms.DragEventHandler(this.tbDrag_DragDrop);
			this.tbQuickStart.DragEnter += new System.Windows.Forms.DragEventHandler(this.tbDrag_DragEnter);
			// 
			// btnExit
			// 
			this.btnExit.Dock = System.Windows.Forms.DockStyle.Right;
			this.btnExit.Location = new System.Drawing.Point(896, 0);
			this.btnExit.Name = "btnExit";
			this.btnExit.Size = new System.Drawing.Size(32, 80);
			this.btnExit.TabIndex = 36;
			this.btnExit.Text = "終了";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// spltMain
			// 
			this.spltMain.Dock = System.Windows.Forms.DockStyle.Top;
			this.spltMain.Location = new System.Drawing.Point(0, 80);
			this.spltMain.Name = "spltMain";
			this.spltMain.Size = new System.Drawing.Size(928, 4);
			this.spltMain.TabIndex = 35;
			this.spltMain.TabStop = false;
			// 
			// pnlButtom
			// 
			this.pnlButtom.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.tcMain});
			this.pnlButtom.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlButtom.Location = new System.Drawing.Point(0, 80);
			this.pnlButtom.Name = "pnlButtom";
			this.pnlButtom.Size = new System.Drawing.Size(928, 613);
			this.pnlButtom.TabIndex = 36;
			// 
			// tcMain
			// 
			this.tcMain.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.tpLocal,
																				 this.tpNet,
																				 this.tpConfig,
																				 this.tpDebug});
			this.tcMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tcMain.Name = "tcMain";
			this.tcMain.SelectedIndex = 0;
			this.tcMain.Size = new System.Drawing.Size(928, 613);
			this.tcMain.TabIndex = 28;
			this.tcMain.SelectedIndexChanged += new System.EventHandler(this.tcMain_SelectedIndexChanged);
			// 
			// tpLocal
			// 
			this.tpLocal.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.pnlMerge,
																				  this.pnlCommandBot,
																				  this.spltLocal,
																				  this.pnlLocalFolder});
			this.tpLocal.Location = new System.Drawing.Point(4, 21);
			this.tpLocal.Name = "tpLocal";
			this.tpLocal.Size = new System.Drawing.Size(920, 588);
			this.tpLocal.TabIndex = 2;
			this.tpLocal.Text = "ローカルディスク";
			// 
			// pnlMerge
			// 
			this.pnlMerge.AutoScroll = true;
			this.pnlMerge.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.dgList});
			this.pnlMerge.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlMerge.Location = new System.Drawing.Point(0, 164);
			this.pnlMerge.Name = "pnlMerge";
			this.pnlMerge.Size = new System.Drawing.Size(920, 400);
			this.pnlMerge.TabIndex = 3;
			this.pnlMerge.Click += new System.EventHandler(this.pnlMerge_Click);
			// 
			// dgList
			// 
			this.dgList.DataMember = "";
			this.dgList.DataSource = this.dtMerge;
			this.dgList.Dock = System.Windows.Forms.DockStyle.Top;
			this.dgList.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgList.Name = "dgList";
			this.dgList.Size = new System.Drawing.Size(920, 112);
			this.dgList.TabIndex = 1;
			this.dgList.Visible = false;
			// 
			// dtMerge
			// 
			this.dtMerge.Columns.AddRange(new System.Data.DataColumn[] {
																		   this.dcMovieFile,
																		   this.dcFileEval,
																		   this.dcOrgDirName,
																		   this.dcCheck,
																		   this.dcUcThumb,
																		   this.dcUpload,
																		   this.dcFSize,
																		   this.dcLevel,
																		   this.dcHash});
			this.dtMerge.Constraints.AddRange(new System.Data.Constraint[] {
																			   new System.Data.UniqueConstraint("Constraint1", new string[] {
																																				"ColMovieFile",
																																				"ColOrgDirName"}, true)});
			this.dtMerge.PrimaryKey = new System.Data.DataColumn[] {
																	   this.dcMovieFile,
																	   this.dcOrgDirName};
			this.dtMerge.TableName = "TblMerge";
			// 
			// dcMovieFile
			// 
			this.dcMovieFile.AllowDBNull = false;
			this.dcMovieFile.ColumnName = "ColMovieFile";
			// 
			// dcFileEval
			// 
			this.dcFileEval.ColumnName = "ColFileEval";
			this.dcFileEval.DataType = typeof(object);
			// 
			// dcOrgDirName
			// 
			this.dcOrgDirName.AllowDBNull = false;
			this.dcOrgDirName.ColumnName = "ColOrgDirName";
			// 
			// dcCheck
			// 
			this.dcCheck.ColumnName = "ColCheck";
			this.dcCheck.DataType = typeof(bool);
			// 
			// dcUcThumb
			// 
			this.dcUcThumb.ColumnName = "ColUcThumb";
			this.dcUcThumb.DataType = typeof(object);
			// 
			// dcUpload
			// 
			this.dcUpload.ColumnName = "ColUpload";
			this.dcUpload.DataType = typeof(bool);
			// 
			// dcFSize
			// 
			this.dcFSize.ColumnName = "ColFSize";
			this.dcFSize.DataType = typeof(System.Int64);
			// 
			// dcLevel
			// 
			this.dcLevel.ColumnName = "ColLevel";
			this.dcLevel.DataType = typeof(System.Int32);
			// 
			// dcHash
			// 
			this.dcHash.ColumnName = "ColHash";
			// 
			// pnlCommandBot
			// 
			this.pnlCommandBot.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this.cbSort,
																					   this.cbxShowUnreg,
																					   this.cbThumb,
																					   this.lblPage,
																					   this.btnPageDn,
																					   this.btnPageUp});
			this.pnlCommandBot.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlCommandBot.Location = new System.Drawing.Point(0, 564);
			this.pnlCommandBot.Name = "pnlCommandBot";
			this.pnlCommandBot.Size = new System.Drawing.Size(920, 24);
			this.pnlCommandBot.TabIndex = 10;
			// 
			// cbSort
			// 
			this.cbSort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbSort.Location = new System.Drawing.Point(616, 0);
			this.cbSort.Name = "cbSort";
			this.cbSort.Size = new System.Drawing.Size(112, 20);
			this.cbSort.TabIndex = 21;
			// 
			// cbxShowUnreg
			// 
			this.cbxShowUnreg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbxShowUnreg.Location = new System.Drawing.Point(392, 0);
			this.cbxShowUnreg.Name = "cbxShowUnreg";
			this.cbxShowUnreg.Size = new System.Drawing.Size(216, 24);
			this.cbxShowUnreg.TabIndex = 20;
			this.cbxShowUnreg.Text = "未登録ファイルも表示";
			// 
			// cbThumb
			// 
			this.cbThumb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbThumb.Location = new System.Drawing.Point(736, 0);
			this.cbThumb.Name = "cbThumb";
			this.cbThumb.Size = new System.Drawing.Size(120, 20);
			this.cbThumb.TabIndex = 19;
			// 
			// lblPage
			// 
			this.lblPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblPage.Location = new System.Drawing.Point(64, 0);
			this.lblPage.Name = "lblPage";
			this.lblPage.Size = new System.Drawing.Size(120, 24);
			this.lblPage.TabIndex = 18;
			this.lblPage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnPageDn
			// 
			this.btnPageDn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnPageDn.Font = new System.Drawing.Font("MS UI Gothic", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.btnPageDn.Location = new System.Drawing.Point(184, 0);
			this.btnPageDn.Name = "btnPageDn";
			this.btnPageDn.Size = new System.Drawing.Size(40, 24);
			this.btnPageDn.TabIndex = 17;
			this.btnPageDn.Text = "▲";
			this.btnPageDn.Click += new System.EventHandler(this.btnPageDn_Click);
			// 
			// btnPageUp
			// 
			this.btnPageUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnPageUp.Font = new System.Drawing.Font("MS UI Gothic", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.btnPageUp.Location = new System.Drawing.Point(224, 0);
			this.btnPageUp.Name = "btnPageUp";
			this.btnPageUp.Size = new System.Drawing.Size(40, 24);
			this.btnPageUp.TabIndex = 16;
			this.btnPageUp.Text = "▼";
			this.btnPageUp.Click += new System.EventHandler(this.btnPageUp_Click);
			// 
			// spltLocal
			// 
			this.spltLocal.Dock = System.Windows.Forms.DockStyle.Top;
			this.spltLocal.Location = new System.Drawing.Point(0, 160);
			this.spltLocal.Name = "spltLocal";
			this.spltLocal.Size = new System.Drawing.Size(920, 4);
			this.spltLocal.TabIndex = 2;
			this.spltLocal.TabStop = false;
			// 
			// pnlLocalFolder
			// 
			this.pnlLocalFolder.Controls.AddRange(new System.Windows.Forms.Control[] {
																						 this.dgLocalFolder,
																						 this.pnlCmd});
			this.pnlLocalFolder.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlLocalFolder.Name = "pnlLocalFolder";
			this.pnlLocalFolder.Size = new System.Drawing.Size(920, 160);
			this.pnlLocalFolder.TabIndex = 1;
			// 
			// dgLocalFolder
			// 
			this.dgLocalFolder.AlternatingBackColor = System.Drawing.Color.Silver;
			this.dgLocalFolder.BackColor = System.Drawing.Color.White;
			this.dgLocalFolder.BackgroundColor = System.Drawing.Color.LightGoldenrodYellow;
			this.dgLocalFolder.CaptionBackColor = System.Drawing.Color.Maroon;
			this.dgLocalFolder.CaptionFont = new System.Drawing.Font("MS UI Gothic", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.dgLocalFolder.CaptionForeColor = System.Drawing.Color.White;
			this.dgLocalFolder.DataMember = "";
			this.dgLocalFolder.DataSource = this.dvDirName;
			this.dgLocalFolder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgLocalFolder.Font = new System.Drawing.Font("MS UI Gothic", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.dgLocalFolder.ForeColor = System.Drawing.Color.Black;
			this.dgLocalFolder.GridLineColor = System.Drawing.Color.Silver;
			this.dgLocalFolder.HeaderBackColor = System.Drawing.Color.Silver;
			this.dgLocalFolder.HeaderFont = new System.Drawing.Font("MS UI Gothic", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.dgLocalFolder.HeaderForeColor = System.Drawing.Color.Black;
			this.dgLocalFolder.LinkColor = System.Drawing.Color.Maroon;
			this.dgLocalFolder.Location = new System.Drawing.Point(0, 24);
			this.dgLocalFolder.Name = "dgLocalFolder";
			this.dgLocalFolder.ParentRowsBackColor = System.Drawing.Color.Silver;
			this.dgLocalFolder.ParentRowsForeColor = System.Drawing.Color.Black;
			this.dgLocalFolder.SelectionBackColor = System.Drawing.Color.Maroon;
			this.dgLocalFolder.SelectionForeColor = System.Drawing.Color.White;
			this.dgLocalFolder.Size = new System.Drawing.Size(920, 136);
			this.dgLocalFolder.TabIndex = 1;
			this.dgLocalFolder.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																									  this.dgtsLocalDir});
			this.dgLocalFolder.Click += new System.EventHandler(this.dgLocalFolder_Click);
			this.dgLocalFolder.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dgLocalFolder_MouseUp);
			this.dgLocalFolder.CurrentCellChanged += new System.EventHandler(this.dgLocalFolder_CurrentCellChanged);
			this.dgLocalFolder.MouseEnter += new System.EventHandler(this.dgLocalFolder_MouseEnter);
			// 
			// dvDirName
			// 
			this.dvDirName.Table = this.dtDirName;
			// 
			// dtDirName
			// 
			this.dtDirName.Columns.AddRange(new System.Data.DataColumn[] {
																			 this.dcDirName,
																			 this.dcComment,
																			 this.dcUcDirlist,
																			 this.dcNFiles,
																			 this.dcNUploads,
																			 this.dcIsSel});
			this.dtDirName.Constraints.AddRange(new System.Data.Constraint[] {
																				 new System.Data.UniqueConstraint("Constraint1", new string[] {
																																				  "ColDirName"}, true)});
			this.dtDirName.PrimaryKey = new System.Data.DataColumn[] {
																		 this.dcDirName};
			this.dtDirName.TableName = "TblDirName";
			// 
			// dcDirName
			// 
			this.dcDirName.AllowDBNull = false;
			this.dcDirName.ColumnName = "ColDirName";
			// 
			// dcComment
			// 
			this.dcComment.ColumnName = "ColComment";
			// 
			// dcUcDirlist
			// 
			this.dcUcDirlist.ColumnName = "ColUcDirList";
			this.dcUcDirlist.DataType = typeof(object);
			// 
			// dcNFiles
			// 
			this.dcNFiles.ColumnName = "ColNFiles";
			this.dcNFiles.DataType = typeof(System.Int32);
			// 
			// dcNUploads
			// 
			this.dcNUploads.ColumnName = "ColNUploads";
			this.dcNUploads.DataType = typeof(System.Int32);
			// 
			// dcIsSel
			// 
			this.dcIsSel.ColumnName = "ColIsSel";
			this.dcIsSel.DataType = typeof(bool);
			// 
			// dgtsLocalDir
			// 
			this.dgtsLocalDir.DataGrid = this.dgLocalFolder;
			this.dgtsLocalDir.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																											this.dgtbcDirName,
																											this.dgtbcNFiles,
																											this.dgtbcComment});
			this.dgtsLocalDir.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgtsLocalDir.MappingName = "TblDirName";
			// 
			// dgtbcDirName
			// 
			this.dgtbcDirName.Format = "";
			this.dgtbcDirName.FormatInfo = null;
			this.dgtbcDirName.HeaderText = "フォルダ名";
			this.dgtbcDirName.MappingName = "ColDirName";
			this.dgtbcDirName.NullText = "";
			this.dgtbcDirName.ReadOnly = true;
			this.dgtbcDirName.Width = 450;
			// 
			// dgtbcNFiles
			// 
			this.dgtbcNFiles.Format = "";
			this.dgtbcNFiles.FormatInfo = null;
			this.dgtbcNFiles.HeaderText = "登録";
			this.dgtbcNFiles.MappingName = "ColNFiles";
			this.dgtbcNFiles.ReadOnly = true;
			this.dgtbcNFiles.Width = 35;
			// 
			// dgtbcComment
			// 
			this.dgtbcComment.Format = "";
			this.dgtbcComment.FormatInfo = null;
			this.dgtbcComment.HeaderText = "コメント";
			this.dgtbcComment.MappingName = "ColComment";
			this.dgtbcComment.NullText = "";
			this.dgtbcComment.Width = 400;
			// 
			// pnlCmd
			// 
			this.pnlCmd.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.btnReLink,
																				 this.btnImgView,
																				 this.btnUpList,
																				 this.btnRefresh,
																				 this.btnDelFolder,
																				 this.btnCaptAll,
																				 this.btnAlbum,
																				 this.cbAlbum});
			this.pnlCmd.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlCmd.Name = "pnlCmd";
			this.pnlCmd.Size = new System.Drawing.Size(920, 24);
			this.pnlCmd.TabIndex = 2;
			// 
			// btnReLink
			// 
			this.btnReLink.Location = new System.Drawing.Point(520, 0);
			this.btnReLink.Name = "btnReLink";
			this.btnReLink.Size = new System.Drawing.Size(64, 23);
			this.btnReLink.TabIndex = 26;
			this.btnReLink.Text = "再整理";
			this.btnReLink.Click += new System.EventHandler(this.btnReLink_Click);
			// 
			// btnImgView
			// 
			this.btnImgView.Location = new System.Drawing.Point(440, 0);
			this.btnImgView.Name = "btnImgView";
			this.btnImgView.Size = new System.Drawing.Size(72, 23);
			this.btnImgView.TabIndex = 25;
			this.btnImgView.Text = "切替ﾋﾞｭｰﾜ";
			this.btnImgView.Click += new System.EventHandler(this.btnImgView_Click);
			// 
			// btnUpList
			// 
			this.btnUpList.Location = new System.Drawing.Point(808, 0);
			this.btnUpList.Name = "btnUpList";
			this.btnUpList.Size = new System.Drawing.Size(104, 23);
			this.btnUpList.TabIndex = 24;
			this.btnUpList.Text = "公開ﾌｧｲﾙ全表示";
			this.btnUpList.Click += new System.EventHandler(this.btnUpList_Click);
			// 
			// btnRefresh
			// 
			this.btnRefresh.Location = new System.Drawing.Point(704, 0);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(88, 23);
			this.btnRefresh.TabIndex = 23;
			this.btnRefresh.Text = "一覧リフレッシュ";
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// btnDelFolder
			// 
			this.btnDelFolder.Location = new System.Drawing.Point(592, 0);
			this.btnDelFolder.Name = "btnDelFolder";
			this.btnDelFolder.Size = new System.Drawing.Size(104, 23);
			this.btnDelFolder.TabIndex = 22;
			this.btnDelFolder.Text = "選択フォルダ削除";
			this.btnDelFolder.Click += new System.EventHandler(this.btnDelFolder_Click);
			// 
			// btnCaptAll
			// 
			this.btnCaptAll.Location = new System.Drawing.Point(296, 0);
			this.btnCaptAll.Name = "btnCaptAll";
			this.btnCaptAll.Size = new System.Drawing.Size(88, 23);
			this.btnCaptAll.TabIndex = 21;
			this.btnCaptAll.Text = "一括キャプチャ";
			this.btnCaptAll.Click += new System.EventHandler(this.btnCaptAll_Click);
			// 
			// btnAlbum
			// 
			this.btnAlbum.Location = new System.Drawing.Point(192, 0);
			this.btnAlbum.Name = "btnAlbum";
			this.btnAlbum.Size = new System.Drawing.Size(96, 23);
			this.btnAlbum.TabIndex = 20;
			this.btnAlbum.Text = "←ｱﾙﾊﾞﾑ追・変";
			this.btnAlbum.Click += new System.EventHandler(this.btnAlbum_Click);
			// 
			// cbAlbum
			// 
			this.cbAlbum.Name = "cbAlbum";
			this.cbAlbum.Size = new System.Drawing.Size(192, 20);
			this.cbAlbum.TabIndex = 15;
			// 
			// tpNet
			// 
			this.tpNet.Controls.AddRange(new System.Windows.Forms.Control[] {
																				this.tcP2P,
																				this.pnlOlCmd,
																				this.spltOnline,
																				this.pnlOnline});
			this.tpNet.Location = new System.Drawing.Point(4, 21);
			this.tpNet.Name = "tpNet";
			this.tpNet.Size = new System.Drawing.Size(920, 588);
			this.tpNet.TabIndex = 3;
			this.tpNet.Text = "P2P交換メンバー";
			// 
			// tcP2P
			// 
			this.tcP2P.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tcP2P.Location = new System.Drawing.Point(0, 224);
			this.tcP2P.Name = "tcP2P";
			this.tcP2P.SelectedIndex = 0;
			this.tcP2P.Size = new System.Drawing.Size(920, 364);
			this.tcP2P.TabIndex = 3;
			// 
			// pnlOlCmd
			// 
			this.pnlOlCmd.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.cbxAutoDnload,
																				   this.lblQStatus,
																				   this.btnDelP2P,
																				   this.btnOlRefresh});
			this.pnlOlCmd.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlOlCmd.Location = new System.Drawing.Point(0, 196);
			this.pnlOlCmd.Name = "pnlOlCmd";
			this.pnlOlCmd.Size = new System.Drawing.Size(920, 28);
			this.pnlOlCmd.TabIndex = 2;
			// 
			// cbxAutoDnload
			// 
			this.cbxAutoDnload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.cbxAutoDnload.Location = new System.Drawing.Point(808, 0);
			this.cbxAutoDnload.Name = "cbxAutoDnload";
			this.cbxAutoDnload.Size = new System.Drawing.Size(104, 26);
			this.cbxAutoDnload.TabIndex = 24;
			this.cbxAutoDnload.Text = "サムネイルのAutoDnload";
			// 
			// lblQStatus
			// 
			this.lblQStatus.Location = new System.Drawing.Point(240, 8);
			this.lblQStatus.Name = "lblQStatus";
			this.lblQStatus.Size = new System.Drawing.Size(496, 16);
			this.lblQStatus.TabIndex = 23;
			// 
			// btnDelP2P
			// 
			this.btnDelP2P.Location = new System.Drawing.Point(136, 0);
			this.btnDelP2P.Name = "btnDelP2P";
			this.btnDelP2P.Size = new System.Drawing.Size(96, 23);
			this.btnDelP2P.TabIndex = 22;
			this.btnDelP2P.Text = "↓選択タブ消去";
			this.btnDelP2P.Click += new System.EventHandler(this.btnDelP2P_Click);
			// 
			// btnOlRefresh
			// 
			this.btnOlRefresh.Location = new System.Drawing.Point(8, 0);
			this.btnOlRefresh.Name = "btnOlRefresh";
			this.btnOlRefresh.Size = new System.Drawing.Size(120, 23);
			this.btnOlRefresh.TabIndex = 0;
			this.btnOlRefresh.Text = "↑一覧リフレッシュ";
			this.btnOlRefresh.Click += new System.EventHandler(this.btnOlRefresh_Click);
			// 
			// spltOnline
			// 
			this.spltOnline.Dock = System.Windows.Forms.DockStyle.Top;
			this.spltOnline.Location = new System.Drawing.Point(0, 192);
			this.spltOnline.Name = "spltOnline";
			this.spltOnline.Size = new System.Drawing.Size(920, 4);
			this.spltOnline.TabIndex = 1;
			this.spltOnline.TabStop = false;
			// 
			// pnlOnline
			// 
			this.pnlOnline.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.dgOnline});
			this.pnlOnline.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlOnline.Name = "pnlOnline";
			this.pnlOnline.Size = new System.Drawing.Size(920, 192);
			this.pnlOnline.TabIndex = 0;
			// 
			// dgOnline
			// 
			this.dgOnline.DataMember = "";
			this.dgOnline.DataSource = this.dtOnline;
			this.dgOnline.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dgOnline.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgOnline.Name = "dgOnline";
			this.dgOnline.Size = new System.Drawing.Size(920, 192);
			this.dgOnline.TabIndex = 2;
			this.dgOnline.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																								 this.dgtbsOnline});
			this.dgOnline.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dgOnline_MouseUp);
			this.dgOnline.MouseEnter += new System.EventHandler(this.dgOnline_MouseEnter);
			// 
			// dtOnline
			// 
			this.dtOnline.Columns.AddRange(new System.Data.DataColumn[] {
																			this.dcNickName,
																			this.dcIp,
																			this.dcNumTitle,
																			this.dcListCheckSum,
																			this.dcOlComment,
																			this.dcStatus,
																			this.dcIsOl,
																			this.dcUcDirLst,
																			this.dcNumDl,
																			this.dcAliveMin});
			this.dtOnline.Constraints.AddRange(new System.Data.Constraint[] {
																				new System.Data.UniqueConstraint("Constraint1", new string[] {
																																				 "ColNickName"}, true)});
			this.dtOnline.PrimaryKey = new System.Data.DataColumn[] {
																		this.dcNickName};
			this.dtOnline.TableName = "DtOnline";
			// 
			// dcNickName
			// 
			this.dcNickName.AllowDBNull = false;
			this.dcNickName.ColumnName = "ColNickName";
			// 
			// dcIp
			// 
			this.dcIp.ColumnName = "ColIP";
			// 
			// dcNumTitle
			// 
			this.dcNumTitle.ColumnName = "ColNumTitle";
			// 
			// dcListCheckSum
			// 
			this.dcListCheckSum.ColumnName = "ColListCheckSum";
			this.dcListCheckSum.DataType = typeof(System.Int32);
			// 
			// dcOlComment
			// 
			this.dcOlComment.ColumnName = "CoOlComment";
			// 
			// dcStatus
			// 
			this.dcStatus.ColumnName = "ColStatus";
			// 
			// dcIsOl
			// 
			this.dcIsOl.ColumnName = "ColIsOl";
			this.dcIsOl.DataType = typeof(System.Int32);
			// 
			// dcUcDirLst
			// 
			this.dcUcDirLst.ColumnName = "ColUcDirList";
			this.dcUcDirLst.DataType = typeof(object);
			// 
			// dcNumDl
			// 
			this.dcNumDl.ColumnName = "ColNumDl";
			this.dcNumDl.DataType = typeof(System.UInt32);
			// 
			// dcAliveMin
			// 
			this.dcAliveMin.ColumnName = "ColAliveMin";
			// 
			// dgtbsOnline
			// 
			this.dgtbsOnline.DataGrid = this.dgOnline;
			this.dgtbsOnline.GridColumnStyles.AddRange(new System.Windows.Forms.DataGridColumnStyle[] {
																										  this.dgtbcStatus,
																										  this.dgtbcAliveMin,
																										  this.dgtbcNumDl,
																										  this.dgtbcNickName,
																										  this.dgtbcNumTitle,
																										  this.dgtbcOlComment,
																										  this.dgtbcIP,
																										  this.dgtbcListCheckSum,
																										  this.dgtbcIsOl,
																										  this.dgtbcUcDirList});
			this.dgtbsOnline.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgtbsOnline.MappingName = "DtOnline";
			this.dgtbsOnline.ReadOnly = true;
			// 
			// dgtbcStatus
			// 
			this.dgtbcStatus.Format = "";
			this.dgtbcStatus.FormatInfo = null;
			this.dgtbcStatus.HeaderText = "ステータス";
			this.dgtbcStatus.MappingName = "ColStatus";
			this.dgtbcStatus.Width = 75;
			// 
			// dgtbcAliveMin
			// 
			this.dgtbcAliveMin.Format = "";
			this.dgtbcAliveMin.FormatInfo = null;
			this.dgtbcAliveMin.HeaderText = "Online分";
			this.dgtbcAliveMin.MappingName = "ColAliveMin";
			this.dgtbcAliveMin.Width = 50;
			// 
			// dgtbcNumDl
			// 
			this.dgtbcNumDl.Format = "";
			this.dgtbcNumDl.FormatInfo = null;
			this.dgtbcNumDl.HeaderText = "DL可";
			this.dgtbcNumDl.MappingName = "ColNumDl";
			this.dgtbcNumDl.Width = 35;
			// 
			// dgtbcNickName
			// 
			this.dgtbcNickName.Format = "";
			this.dgtbcNickName.FormatInfo = null;
			this.dgtbcNickName.HeaderText = "ニックネーム";
			this.dgtbcNickName.MappingName = "ColNickName";
			this.dgtbcNickName.Width = 75;
			// 
			// dgtbcNumTitle
			// 
			this.dgtbcNumTitle.Format = "";
			this.dgtbcNumTitle.FormatInfo = null;
			this.dgtbcNumTitle.HeaderText = "公開数";
			this.dgtbcNumTitle.MappingName = "ColNumTitle";
			this.dgtbcNumTitle.Width = 42;
			// 
			// dgtbcOlComment
			// 
			this.dgtbcOlComment.Format = "";
			this.dgtbcOlComment.FormatInfo = null;
			this.dgtbcOlComment.HeaderText = "自己紹介";
			this.dgtbcOlComment.MappingName = "CoOlComment";
			this.dgtbcOlComment.Width = 400;
			// 
			// dgtbcIP
			// 
			this.dgtbcIP.Format = "";
			this.dgtbcIP.FormatInfo = null;
			this.dgtbcIP.HeaderText = "IP";
			this.dgtbcIP.MappingName = "ColIP";
			this.dgtbcIP.Width = 75;
			// 
			// dgtbcListCheckSum
			// 
			this.dgtbcListCheckSum.Format = "";
			this.dgtbcListCheckSum.FormatInfo = null;
			this.dgtbcListCheckSum.HeaderText = "LstCkSum";
			this.dgtbcListCheckSum.MappingName = "ColListCheckSum";
			this.dgtbcListCheckSum.Width = 55;
			// 
			// dgtbcIsOl
			// 
			this.dgtbcIsOl.Format = "";
			this.dgtbcIsOl.FormatInfo = null;
			this.dgtbcIsOl.HeaderText = "OL値";
			this.dgtbcIsOl.MappingName = "ColIsOl";
			this.dgtbcIsOl.Width = 40;
			// 
			// dgtbcUcDirList
			// 
			this.dgtbcUcDirList.Format = "";
			this.dgtbcUcDirList.FormatInfo = null;
			this.dgtbcUcDirList.HeaderText = "ucdl";
			this.dgtbcUcDirList.MappingName = "ColUcDirList";
			this.dgtbcUcDirList.Width = 75;
			// 
			// tpConfig
			// 
			this.tpConfig.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.cbxRecursive,
																				   this.cbxShowCaptWin,
																				   this.gbPathChg,
																				   this.nudNList,
																				   this.lblNList,
																				   this.pnlNetSetting,
																				   this.gbCompare,
																				   this.lblTimeout,
																				   this.nudTimeout,
																				   this.linkLabel1,
																				   this.lblVer,
																				   this.lblVersion,
																				   this.cbxIsSepWmp,
																				   this.cbxAutoPlayNext});
			this.tpConfig.Location = new System.Drawing.Point(4, 21);
			this.tpConfig.Name = "tpConfig";
			this.tpConfig.Size = new System.Drawing.Size(920, 588);
			this.tpConfig.TabIndex = 0;
			this.tpConfig.Text = "設定・ツール";
			// 
			// cbxRecursive
			// 
			this.cbxRecursive.Location = new System.Drawing.Point(16, 152);
			this.cbxRecursive.Name = "cbxRecursive";
			this.cbxRecursive.Size = new System.Drawing.Size(456, 24);
			this.cbxRecursive.TabIndex = 36;
			this.cbxRecursive.Text = "フォルダのドラッグインで再帰的にフォルダ内の動画ファイルを探す。";
			// 
			// cbxShowCaptWin
			// 
			this.cbxShowCaptWin.Location = new System.Drawing.Point(16, 120);
			this.cbxShowCaptWin.Name = "cbxShowCaptWin";
			this.cbxShowCaptWin.Size = new System.Drawing.Size(696, 32);
			this.cbxShowCaptWin.TabIndex = 35;
			this.cbxShowCaptWin.Text = "動画キャプチャ処理中の専用別ウインドを表示（代わりに一括キャプチャ処理にて、アルバムファイル一覧を自動更新しません。98,Meでのリソース不足によるＯＳ暴走時にも、このオプションをご利用ください。）";
			// 
			// gbPathChg
			// 
			this.gbPathChg.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.lblFromTo3,
																					this.lblFromTo2,
																					this.tbTo1,
																					this.lblPathChg,
																					this.tbFrom1,
																					this.lblFromTo1,
																					this.tbFrom2,
																					this.tbTo2,
																					this.tbTo3,
																					this.tbFrom3});
			this.gbPathChg.Location = new System.Drawing.Point(16, 296);
			this.gbPathChg.Name = "gbPathChg";
			this.gbPathChg.Size = new System.Drawing.Size(816, 136);
			this.gbPathChg.TabIndex = 34;
			this.gbPathChg.TabStop = false;
			this.gbPathChg.Text = "再生動画ファイルが見つからない場合のパス変更機能（ＣＤ、ＤＶＤを画像キャプチャと異なるドライブで再生する場合など）";
			// 
			// lblFromTo3
			// 
			this.lblFromTo3.Location = new System.Drawing.Point(240, 104);
			this.lblFromTo3.Name = "lblFromTo3";
			this.lblFromTo3.Size = new System.Drawing.Size(176, 24);
			this.lblFromTo3.TabIndex = 4;
			this.lblFromTo3.Text = "の文字列を、右の文字列へ変更⇒";
			this.lblFromTo3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblFromTo2
			// 
			this.lblFromTo2.Location = new System.Drawing.Point(240, 80);
			this.lblFromTo2.Name = "lblFromTo2";
			this.lblFromTo2.Size = new System.Drawing.Size(176, 24);
			this.lblFromTo2.TabIndex = 3;
			this.lblFromTo2.Text = "の文字列を、右の文字列へ変更⇒";
			this.lblFromTo2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tbTo1
			// 
			this.tbTo1.Location = new System.Drawing.Point(424, 56);
			this.tbTo1.Name = "tbTo1";
			this.tbTo1.Size = new System.Drawing.Size(232, 19);
			this.tbTo1.TabIndex = 2;
			this.tbTo1.Text = "";
			// 
			// lblPathChg
			// 
			this.lblPathChg.Location = new System.Drawing.Point(16, 24);
			this.lblPathChg.Name = "lblPathChg";
			this.lblPathChg.Size = new System.Drawing.Size(592, 24);
			this.lblPathChg.TabIndex = 1;
			this.lblPathChg.Text = "動画再生が出来ないとき、動画パス内の文字列の一部を、下記変更ルールで順番にファイルが見つかるまで変更・試行します。(デフォルトはサンプルですので変更してご利用ください。)";
			// 
			// tbFrom1
			// 
			this.tbFrom1.Location = new System.Drawing.Point(8, 56);
			this.tbFrom1.Name = "tbFrom1";
			this.tbFrom1.Size = new System.Drawing.Size(232, 19);
			this.tbFrom1.TabIndex = 0;
			this.tbFrom1.Text = "";
			// 
			// lblFromTo1
			// 
			this.lblFromTo1.Location = new System.Drawing.Point(240, 56);
			this.lblFromTo1.Name = "lblFromTo1";
			this.lblFromTo1.Size = new System.Drawing.Size(176, 24);
			this.lblFromTo1.TabIndex = 1;
			this.lblFromTo1.Text = "の文字列を、右の文字列へ変更⇒";
			this.lblFromTo1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tbFrom2
			// 
			this.tbFrom2.Location = new System.Drawing.Point(8, 80);
			this.tbFrom2.Name = "tbFrom2";
			this.tbFrom2.Size = new System.Drawing.Size(232, 19);
			this.tbFrom2.TabIndex = 0;
			this.tbFrom2.Text = "";
			// 
			// tbTo2
			// 
			this.tbTo2.Location = new System.Drawing.Point(424, 80);
			this.tbTo2.Name = "tbTo2";
			this.tbTo2.Size = new System.Drawing.Size(232, 19);
			this.tbTo2.TabIndex = 2;
			this.tbTo2.Text = "";
			// 
			// tbTo3
			// 
			this.tbTo3.Location = new System.Drawing.Point(424, 104);
			this.tbTo3.Name = "tbTo3";
			this.tbTo3.Size = new System.Drawing.Size(232, 19);
			this.tbTo3.TabIndex = 2;
			this.tbTo3.Text = "";
			// 
			// tbFrom3
			// 
			this.tbFrom3.Location = new System.Drawing.Point(8, 104);
			this.tbFrom3.Name = "tbFrom3";
			this.tbFrom3.Size = new System.Drawing.Size(232, 19);
			this.tbFrom3.TabIndex = 0;
			this.tbFrom3.Text = "";
			// 
			// nudNList
			// 
			this.nudNList.Location = new System.Drawing.Point(360, 64);
			this.nudNList.Maximum = new System.Decimal(new int[] {
																	 200,
																	 0,
																	 0,
																	 0});
			this.nudNList.Minimum = new System.Decimal(new int[] {
																	 3,
																	 0,
																	 0,
																	 0});
			this.nudNList.Name = "nudNList";
			this.nudNList.TabIndex = 33;
			this.nudNList.Value = new System.Decimal(new int[] {
																   10,
																   0,
																   0,
																   0});
			// 
			// lblNList
			// 
			this.lblNList.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.lblNList.Location = new System.Drawing.Point(16, 64);
			this.lblNList.Name = "lblNList";
			this.lblNList.Size = new System.Drawing.Size(336, 24);
			this.lblNList.TabIndex = 32;
			this.lblNList.Text = "動画アルバムリスト内の１ページリスト行数(デフォルト10)：";
			this.lblNList.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// pnlNetSetting
			// 
			this.pnlNetSetting.Controls.AddRange(new System.Windows.Forms.Control[] {
																						this.nudMaxUp,
																						this.label1,
																						this.label5,
																						this.tbMyProfile,
																						this.tbNickName,
																						this.cbxIsNet,
																						this.label2});
			this.pnlNetSetting.Location = new System.Drawing.Point(0, 448);
			this.pnlNetSetting.Name = "pnlNetSetting";
			this.pnlNetSetting.Size = new System.Drawing.Size(848, 128);
			this.pnlNetSetting.TabIndex = 31;
			// 
			// nudMaxUp
			// 
			this.nudMaxUp.Location = new System.Drawing.Point(416, 104);
			this.nudMaxUp.Maximum = new System.Decimal(new int[] {
																	 10,
																	 0,
																	 0,
																	 0});
			this.nudMaxUp.Minimum = new System.Decimal(new int[] {
																	 1,
																	 0,
																	 0,
																	 0});
			this.nudMaxUp.Name = "nudMaxUp";
			this.nudMaxUp.Size = new System.Drawing.Size(56, 19);
			this.nudMaxUp.TabIndex = 36;
			this.nudMaxUp.Value = new System.Decimal(new int[] {
																   8,
																   0,
																   0,
																   0});
			// 
			// label1
			// 
			this.label1.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label1.Location = new System.Drawing.Point(24, 96);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(384, 32);
			this.label1.TabIndex = 35;
			this.label1.Text = "同時アップロード数の最大制限数（なお、ダウンロードは、あなたが現在アップロードされている数に１加えた数まで可能です）";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label5
			// 
			this.label5.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label5.Location = new System.Drawing.Point(88, 56);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(88, 24);
			this.label5.TabIndex = 34;
			this.label5.Text = "自己紹介：";
			this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tbMyProfile
			// 
			this.tbMyProfile.Location = new System.Drawing.Point(176, 56);
			this.tbMyProfile.MaxLength = 256;
			this.tbMyProfile.Name = "tbMyProfile";
			this.tbMyProfile.Size = new System.Drawing.Size(584, 19);
			this.tbMyProfile.TabIndex = 33;
			this.tbMyProfile.Text = "";
			// 
			// tbNickName
			// 
			this.tbNickName.Location = new System.Drawing.Point(176, 32);
			this.tbNickName.MaxLength = 64;
			this.tbNickName.Name = "tbNickName";
			this.tbNickName.Size = new System.Drawing.Size(112, 19);
			this.tbNickName.TabIndex = 32;
			this.tbNickName.Text = "";
			// 
			// cbxIsNet
			// 
			this.cbxIsNet.Location = new System.Drawing.Point(16, 8);
			this.cbxIsNet.Name = "cbxIsNet";
			this.cbxIsNet.Size = new System.Drawing.Size(216, 24);
			this.cbxIsNet.TabIndex = 31;
			this.cbxIsNet.Text = "P2Pネット交換機能を用いる。";
			this.cbxIsNet.CheckedChanged += new System.EventHandler(this.cbxIsNet_CheckedChanged);
			// 
			// label2
			// 
			this.label2.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.label2.Location = new System.Drawing.Point(16, 32);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(160, 24);
			this.label2.TabIndex = 30;
			this.label2.Text = "P2Pネット交換用ニックネーム：";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// gbCompare
			// 
			this.gbCompare.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gbCompare.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.btnComp,
																					this.tbComp2,
																					this.tbComp1});
			this.gbCompare.Location = new System.Drawing.Point(8, 208);
			this.gbCompare.Name = "gbCompare";
			this.gbCompare.Size = new System.Drawing.Size(880, 80);
			this.gbCompare.TabIndex = 30;
			this.gbCompare.TabStop = false;
			this.gbCompare.Text = "フォルダ内ファイル群のデータ簡易比較（おまけ）";
			// 
			// btnComp
			// 
			this.btnComp.Location = new System.Drawing.Point(480, 48);
			this.btnComp.Name = "btnComp";
			this.btnComp.TabIndex = 2;
			this.btnComp.Text = "比較";
			this.btnComp.Click += new System.EventHandler(this.btnComp_Click);
			// 
			// tbComp2
			// 
			this.tbComp2.AllowDrop = true;
			this.tbComp2.Location = new System.Drawing.Point(8, 48);
			this.tbComp2.Name = "tbComp2";
			this.tbComp2.Size = new System.Drawing.Size(464, 19);
			this.tbComp2.TabIndex = 1;
			this.tbComp2.Text = "(比較先フォルダをドラッグインして下さい。)";
			this.tbComp2.DragDrop += new System.Windows.Forms.DragEventHandler(this.tbComp_DragDrop);
			this.tbComp2.DragEnter += new System.Windows.Forms.DragEventHandler(this.tbComp_DragEnter);
			// 
			// tbComp1
			// 
			this.tbComp1.AllowDrop = true;
			this.tbComp1.Location = new System.Drawing.Point(8, 24);
			this.tbComp1.Name = "tbComp1";
			this.tbComp1.Size = new System.Drawing.Size(464, 19);
			this.tbComp1.TabIndex = 0;
			this.tbComp1.Text = "(比較元フォルダをドラッグインして下さい。)";
			this.tbComp1.DragDrop += new System.Windows.Forms.DragEventHandler(this.tbComp_DragDrop);
			this.tbComp1.DragEnter += new System.Windows.Forms.DragEventHandler(this.tbComp_DragEnter);
			// 
			// lblTimeout
			// 
			this.lblTimeout.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.lblTimeout.Location = new System.Drawing.Point(16, 40);
			this.lblTimeout.Name = "lblTimeout";
			this.lblTimeout.Size = new System.Drawing.Size(336, 24);
			this.lblTimeout.TabIndex = 24;
			this.lblTimeout.Text = "画像キャプチャタイムアウト（デフォルト12000msec）：";
			this.lblTimeout.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// nudTimeout
			// 
			this.nudTimeout.Increment = new System.Decimal(new int[] {
																		 100,
																		 0,
																		 0,
																		 0});
			this.nudTimeout.Location = new System.Drawing.Point(360, 40);
			this.nudTimeout.Maximum = new System.Decimal(new int[] {
																	   20000,
																	   0,
																	   0,
																	   0});
			this.nudTimeout.Minimum = new System.Decimal(new int[] {
																	   400,
																	   0,
																	   0,
																	   0});
			this.nudTimeout.Name = "nudTimeout";
			this.nudTimeout.TabIndex = 23;
			this.nudTimeout.Value = new System.Decimal(new int[] {
																	 12000,
																	 0,
																	 0,
																	 0});
			// 
			// linkLabel1
			// 
			this.linkLabel1.Location = new System.Drawing.Point(168, 8);
			this.linkLabel1.Name = "linkLabel1";
			this.linkLabel1.Size = new System.Drawing.Size(72, 16);
			this.linkLabel1.TabIndex = 21;
			this.linkLabel1.TabStop = true;
			this.linkLabel1.Text = "Home Page";
			this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// lblVer
			// 
			this.lblVer.BackColor = System.Drawing.Color.Transparent;
			this.lblVer.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblVer.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblVer.Location = new System.Drawing.Point(8, 8);
			this.lblVer.Name = "lblVer";
			this.lblVer.Size = new System.Drawing.Size(80, 16);
			this.lblVer.TabIndex = 19;
			this.lblVer.Text = "Ver:";
			this.lblVer.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblVersion
			// 
			this.lblVersion.BackColor = System.Drawing.Color.Transparent;
			this.lblVersion.Font = new System.Drawing.Font("ＭＳ ゴシック", 9.75f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.lblVersion.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.lblVersion.Location = new System.Drawing.Point(96, 8);
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size(40, 16);
			this.lblVersion.TabIndex = 20;
			this.lblVersion.Text = "x.xx";
			this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbxIsSepWmp
			// 
			this.cbxIsSepWmp.Location = new System.Drawing.Point(16, 96);
			this.cbxIsSepWmp.Name = "cbxIsSepWmp";
			this.cbxIsSepWmp.Size = new System.Drawing.Size(464, 24);
			this.cbxIsSepWmp.TabIndex = 25;
			this.cbxIsSepWmp.Text = "メディアプレイヤーを別ウインドで起動する。";
			// 
			// cbxAutoPlayNext
			// 
			this.cbxAutoPlayNext.Location = new System.Drawing.Point(16, 176);
			this.cbxAutoPlayNext.Name = "cbxAutoPlayNext";
			this.cbxAutoPlayNext.Size = new System.Drawing.Size(456, 24);
			this.cbxAutoPlayNext.TabIndex = 36;
			this.cbxAutoPlayNext.Text = "動画再生が終了したら自動的に次の動画を再生する。";
			// 
			// tpDebug
			// 
			this.tpDebug.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.dataGrid1,
																				  this.btnDbg,
																				  this.btnLoginDbg,
																				  this.tbDebug});
			this.tpDebug.Location = new System.Drawing.Point(4, 21);
			this.tpDebug.Name = "tpDebug";
			this.tpDebug.Size = new System.Drawing.Size(920, 588);
			this.tpDebug.TabIndex = 1;
			this.tpDebug.Text = "デバッグ";
			this.tpDebug.Visible = false;
			// 
			// dataGrid1
			// 
			this.dataGrid1.DataMember = "";
			this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid1.Location = new System.Drawing.Point(24, 376);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.Size = new System.Drawing.Size(824, 192);
			this.dataGrid1.TabIndex = 28;
			// 
			// btnDbg
			// 
			this.btnDbg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDbg.Location = new System.Drawing.Point(836, 15);
			this.btnDbg.Name = "btnDbg";
			this.btnDbg.TabIndex = 27;
			this.btnDbg.Text = "DetailDebug";
			this.btnDbg.Click += new System.EventHandler(this.btnDbg_Click);
			// 
			// btnLoginDbg
			// 
			this.btnLoginDbg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnLoginDbg.Location = new System.Drawing.Point(748, 15);
			this.btnLoginDbg.Name = "btnLoginDbg";
			this.btnLoginDbg.TabIndex = 26;
			this.btnLoginDbg.Text = "lcsDebug";
			this.btnLoginDbg.Click += new System.EventHandler(this.btnLoginDbg_Click);
			// 
			// tbDebug
			// 
			this.tbDebug.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tbDebug.Location = new System.Drawing.Point(32, 48);
			this.tbDebug.Multiline = true;
			this.tbDebug.Name = "tbDebug";
			this.tbDebug.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tbDebug.Size = new System.Drawing.Size(864, 292);
			this.tbDebug.TabIndex = 25;
			this.tbDebug.Text = "";
			// 
			// dsDirList
			// 
			this.dsDirList.DataSetName = "DsDirList";
			this.dsDirList.Locale = new System.Globalization.CultureInfo("ja-JP");
			this.dsDirList.Tables.AddRange(new System.Data.DataTable[] {
																		   this.dtDirName});
			// 
			// dsMerge
			// 
			this.dsMerge.DataSetName = "DsMerge";
			this.dsMerge.Locale = new System.Globalization.CultureInfo("ja-JP");
			this.dsMerge.Tables.AddRange(new System.Data.DataTable[] {
																		 this.dtMerge});
			// 
			// dsOnline
			// 
			this.dsOnline.DataSetName = "DsOnline";
			this.dsOnline.Locale = new System.Globalization.CultureInfo("ja-JP");
			this.dsOnline.Tables.AddRange(new System.Data.DataTable[] {
																		  this.dtOnline});
			// 
			// tmrCmd
			// 
			this.tmrCmd.Tick += new System.EventHandler(this.tmrCmd_Tick);
			// 
			// tmrRfrshOl
			// 
			this.tmrRfrshOl.Enabled = true;
			this.tmrRfrshOl.Interval = 1200000;
			this.tmrRfrshOl.Tick += new System.EventHandler(this.tmrRfrshOl_Elapsed);
			// 
			// Start
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(928, 693);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.spltMain,
																		  this.pnlButtom,
																		  this.pnlTop});
			this.Name = "Start";
			this.Text = "Start";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Start_Closing);
			this.Load += new System.EventHandler(this.Start_Load);
			this.pnlTop.ResumeLayout(false);
			this.pnlButtom.ResumeLayout(false);
			this.tcMain.ResumeLayout(false);
			this.tpLocal.ResumeLayout(false);
			this.pnlMerge.ResumeLayout(false);
			this.dgList.EndInit();
			this.dtMerge.EndInit();
			this.pnlCommandBot.ResumeLayout(false);
			this.pnlLocalFolder.ResumeLayout(false);
			this.dgLocalFolder.EndInit();
			this.dvDirName.EndInit();
			this.dtDirName.EndInit();
			this.pnlCmd.ResumeLayout(false);
			this.tpNet.ResumeLayout(false);
			this.pnlOlCmd.ResumeLayout(false);
			this.pnlOnline.ResumeLayout(false);
			this.dgOnline.EndInit();
			this.dtOnline.EndInit();
			this.tpConfig.ResumeLayout(false);
			this.gbPathChg.ResumeLayout(false);
			this.nudNList.EndInit();
			this.pnlNetSetting.ResumeLayout(false);
			this.nudMaxUp.EndInit();
			this.gbCompare.ResumeLayout(false);
			this.nudTimeout.EndInit();
			this.tpDebug.ResumeLayout(false);
			this.dataGrid1.EndInit();
			this.dsDirList.EndInit();
			this.dsMerge.EndInit();
			this.dsOnline.EndInit();
			this.ResumeLayout(false);

		}
	}
}
