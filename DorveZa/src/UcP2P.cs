/*
 * Shows one peer member's shared movie list as a stack of thumbnail controls, with a sort box, a
 * thumbnail-size box and page buttons. The caller sets startFrm, config, nickName, ipAddr and
 * olUdl, then calls updateList. updateList merges the member's cached listing with the online
 * listing and fetches any missing attribute and thumbnail files over P2PComm. showMergeList then
 * rebuilds dtList from the merged rows, and showSortList sorts dtList and lays out one page of
 * UcThumb controls. enqueue and dequeue keep the shared download count in A_MV_ALBUM.numDnQ in
 * step with this control's own count and each row's ColPrio.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Net.Sockets;

namespace DorveZa
{
	/// <summary>
	/// UcP2P の概要の説明です。
	/// </summary>
	public class UcP2P : System.Windows.Forms.UserControl
	{
		#region フィールドの宣言

		//表示リストオブジェクト
		private DataView dtListView;//ソート用ビュー
		/// <summary>
		/// Number of this member's files currently queued for download; enqueue raises it and
		/// dequeue lowers it, together with A_MV_ALBUM.numDnQ.
		/// </summary>
		public int numDnQInP2P = 0;
		//制御オブジェクト
		public string nickName;
		public string ipAddr;
		public Start startFrm;
		private UcDirList udl = null;
		/// <summary>
		/// Listing of the member's online files; it must be set before updateList runs, which
		/// merges its rows into udl.
		/// </summary>
		public UcDirList olUdl = null;
		public ConfigData config;

		private System.Windows.Forms.Panel pnlList;
		/// <summary>
		/// Zero-based index into the sorted view of the first row on the current page; it moves in
		/// steps of config.numInList.
		/// </summary>
		private int nStartInList = 0;
		private System.Data.DataSet dsList;
		private System.Data.DataTable dtList;
		private System.Data.DataColumn dcMovieFile;
		private System.Data.DataColumn dcFileEval;
		private System.Data.DataColumn dcOrgDirName;
		private System.Data.DataColumn dcCheck;
		private System.Data.DataColumn dcUcThumb;
		private System.Data.DataColumn dcFSize;
		private System.Data.DataColumn dcLevel;
		private System.Data.DataColumn dcShowMode;
		private System.Data.DataColumn dcOffline;
		private System.Windows.Forms.DataGrid dgList;
		private System.Data.DataColumn dcPrio;
		private System.Windows.Forms.Label lblPage;
		private System.Windows.Forms.Button btnPageDn;
		private System.Windows.Forms.Button btnPageUp;
		private System.Windows.Forms.Panel pnlCmdBot;
		private System.Windows.Forms.ComboBox cbSort;
		private System.Windows.Forms.ComboBox cbThumb;
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion
		
		public UcP2P()
		{
			// この呼び出しは、UserControl デザイナで必要です。
			InitializeComponent();

		}

		/// <summary> 
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{	
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナで生成されたコード 
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.pnlList = new System.Windows.Forms.Panel();
			this.dgList = new System.Windows.Forms.DataGrid();
			this.dtList = new System.Data.DataTable();
			this.dcMovieFile = new System.Data.DataColumn();
			this.dcFileEval = new System.Data.DataColumn();
			this.dcOrgDirName = new System.Data.DataColumn();
			this.dcCheck = new System.Data.DataColumn();
			this.dcUcThumb = new System.Data.DataColumn();
			this.dcOffline = new System.Data.DataColumn();
			this.dcFSize = new System.Data.DataColumn();
			this.dcLevel = new System.Data.DataColumn();
			this.dcShowMode = new System.Data.DataColumn();
			this.dcPrio = new System.Data.DataColumn();
			this.dsList = new System.Data.DataSet();
			this.pnlCmdBot = new System.Windows.Forms.Panel();
			this.lblPage = new System.Windows.Forms.Label();
			this.btnPageDn = new System.Windows.Forms.Button();
			this.btnPageUp = new System.Windows.Forms.Button();
			this.cbSort = new System.Windows.Forms.ComboBox();
			this.cbThumb = new System.Windows.Forms.ComboBox();
			this.pnlList.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dtList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dsList)).BeginInit();
			this.pnlCmdBot.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlList
			// 
			this.pnlList.AutoScroll = true;
			this.pnlList.Controls.Add(this.dgList);
			this.pnlList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlList.Name = "pnlList";
			this.pnlList.Size = new System.Drawing.Size(880, 480);
			this.pnlList.TabIndex = 3;
			// 
			// dgList
			// 
			this.dgList.DataMember = "";
			this.dgList.DataSource = this.dtList;
			this.dgList.Dock = System.Windows.Forms.DockStyle.Top;
			this.dgList.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgList.Name = "dgList";
			this.dgList.Size = new System.Drawing.Size(880, 160);
			this.dgList.TabIndex = 0;
			this.dgList.Visible = false;
			// 
			// dtList
			// 
			this.dtList.Columns.AddRange(new System.Data.DataColumn[] {
																		  this.dcMovieFile,
																		  this.dcFileEval,
																		  this.dcOrgDirName,
																		  this.dcCheck,
																		  this.dcUcThumb,
																		  this.dcOffline,
																		  this.dcFSize,
																		  this.dcLevel,
																		  this.dcShowMode,
																		  this.dcPrio});
			this.dtList.Constraints.AddRange(new System.Data.Constraint[] {
																			  new System.Data.UniqueConstraint("Constraint1", new string[] {
																																							   "ColMovieFile",
																																							   "ColOrgDirName"}, true)});
			this.dtList.PrimaryKey = new System.Data.DataColumn[] {
																	  this.dcMovieFile,
																	  this.dcOrgDirName};
			this.dtList.TableName = "dtList";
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
			// dcOffline
			// 
			this.dcOffline.ColumnName = "ColOffline";
			this.dcOffline.DataType = typeof(bool);
			// 
			// dcFSize
			// 
			this.dcFSize.ColumnName = "ColFSize";
			this.dcFSize.DataType = typeof(int);
			// 
			// dcLevel
			// 
			this.dcLevel.ColumnName = "ColLevel";
			this.dcLevel.DataType = typeof(int);
			// 
			// dcShowMode
			// 
			this.dcShowMode.ColumnName = "ColShowMode";
			this.dcShowMode.DataType = typeof(int);
			// 
			// dcPrio
			// 
			this.dcPrio.ColumnName = "ColPrio";
			this.dcPrio.DataType = typeof(int);
			// 
			// dsList
			// 
			this.dsList.DataSetName = "dsist";
			this.dsList.Locale = new System.Globalization.CultureInfo("ja-JP");
			this.dsList.Tables.AddRange(new System.Data.DataTable[] {
																		this.dtList});
			// 
			// pnlCmdBot
			// 
			this.pnlCmdBot.Controls.Add(this.cbSort);
			this.pnlCmdBot.Controls.Add(this.cbThumb);
			this.pnlCmdBot.Controls.Add(this.lblPage);
			this.pnlCmdBot.Controls.Add(this.btnPageDn);
			this.pnlCmdBot.Controls.Add(this.btnPageUp);
			this.pnlCmdBot.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlCmdBot.Location = new System.Drawing.Point(0, 480);
			this.pnlCmdBot.Name = "pnlCmdBot";
			this.pnlCmdBot.Size = new System.Drawing.Size(880, 24);
			this.pnlCmdBot.TabIndex = 4;
			// 
			// lblPage
			// 
			this.lblPage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblPage.Location = new System.Drawing.Point(8, 4);
			this.lblPage.Name = "lblPage";
			this.lblPage.Size = new System.Drawing.Size(120, 14);
			this.lblPage.TabIndex = 23;
			this.lblPage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// btnPageDn
			// 
			this.btnPageDn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnPageDn.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.btnPageDn.Location = new System.Drawing.Point(144, 4);
			this.btnPageDn.Name = "btnPageDn";
			this.btnPageDn.Size = new System.Drawing.Size(24, 16);
			this.btnPageDn.TabIndex = 22;
			this.btnPageDn.Text = "▲";
			this.btnPageDn.Click += new System.EventHandler(this.btnPageDn_Click);
			// 
			// btnPageUp
			// 
			this.btnPageUp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnPageUp.Font = new System.Drawing.Font("MS UI Gothic", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this.btnPageUp.Location = new System.Drawing.Point(176, 4);
			this.btnPageUp.Name = "btnPageUp";
			this.btnPageUp.Size = new System.Drawing.Size(24, 16);
			this.btnPageUp.TabIndex = 21;
			this.btnPageUp.Text = "▼";
			this.btnPageUp.Click += new System.EventHandler(this.btnPageUp_Click);
			// 
			// cbSort
			// 
			this.cbSort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cbSort.Items.AddRange(new object[] {
														"ソート無し",
														"ファイル名",
														"ファイルサイズ",
														"評価レベル"});
			this.cbSort.Location = new System.Drawing.Point(560, 2);
			this.cbSort.Name = "cbSort";
			this.cbSort.Size = new System.Drawing.Size(88, 20);
			this.cbSort.TabIndex = 25;
			this.cbSort.Text = "ソート無し";
			this.cbSort.SelectedIndexChanged += new System.EventHandler(this.cbSort_SelectedIndexChanged);
			// 
			// cbThumb
			// 
			this.cbThumb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cbThumb.Items.AddRange(new object[] {
														 "サムネイル無し",
														 "小サムネイル",
														 "大サムネイル",
														 "原寸大"});
			this.cbThumb.Location = new System.Drawing.Point(656, 2);
			this.cbThumb.Name = "cbThumb";
			this.cbThumb.Size = new System.Drawing.Size(104, 20);
			this.cbThumb.TabIndex = 24;
			this.cbThumb.Text = "サムネイル無し";
			this.cbThumb.SelectedIndexChanged += new System.EventHandler(this.cbThumb_SelectedIndexChanged);
			// 
			// UcP2P
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.pnlList,
																		  this.pnlCmdBot});
			this.Name = "UcP2P";
			this.Size = new System.Drawing.Size(880, 504);
			this.pnlList.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dtList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dsList)).EndInit();
			this.pnlCmdBot.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Setting SelectedIndex below can raise the change handlers, which save the choice through
		/// SetP2PConfig and redraw the list.
		/// </summary>
		public void updateList(bool isOnline)
		{
			startFrm.StatusPrint(0,"P2Pメンバー`" + nickName + "`のサムネイルをＤＬ＆表示します。");
			cbThumb.SelectedIndex = config.thumbFormatP2P;
			cbSort.SelectedIndex = config.sortTypeP2P;
			cbSort.SelectedIndexChanged -= new System.EventHandler(this.cbSort_SelectedIndexChanged);
			cbThumb.SelectedIndexChanged -= new System.EventHandler(this.cbThumb_SelectedIndexChanged);
			cbSort.SelectedIndexChanged += new System.EventHandler(this.cbSort_SelectedIndexChanged);
			cbThumb.SelectedIndexChanged += new System.EventHandler(this.cbThumb_SelectedIndexChanged);

			udl = new UcDirList();
			udl.startFrm = startFrm;
			// The cached listing lives in the member's own folder under A_MV_ALBUM.p2pFolder; it
			// is written back only when UpdateCash reports a change.
			string attrFile = A_MV_ALBUM.p2pFolder + Path.DirectorySeparatorChar + nickName + Path.DirectorySeparatorChar + "ama-folder.xml";
			udl.ReadFile(attrFile);
			if(udl.UpdateCash(attrFile))
			{
				udl.WriteFile(attrFile);
			}
			DataRow r;
			#region 1ファイルでP2Pリストを作る
			//P2Pリスト作成1
			for(int i = 0; i < udl.dtFile.Rows.Count; i++)
			{
				r = udl.dtFile.Rows[i];
				System.Console.WriteLine("ama-folder.xml=" + (string)r["ColAttrFile"]);
				// Every cached file starts as offline (1); the next loop sets status 0 or 2 for
				// each file that also appears in the online listing.
				r["ColStatus"] = 1;//OFFLINE
			}
			//P2Pリスト作成2
			DataRow nr;
			DataRow or;
			DataRow rr;
			for(int i = 0; i < olUdl.dtFile.Rows.Count; i++)
			{
				or = olUdl.dtFile.Rows[i];
				System.Console.WriteLine("ama-dnload.xml=" + (string)or["ColAttrFile"]);
				// The lookup uses only the bare file name of the online attribute path, so an
				// online file already in the cache updates that row and does not add a second one.
				nr = udl.dtFile.Rows.Find(Path.GetFileName((string)or["ColAttrFile"]));
				if(nr == null)
				{
					rr = udl.dtFile.NewRow();
					rr["ColAttrFile"] = or["ColAttrFile"];
					rr["ColMovieFile"] = or["ColMovieFile"];
					rr["ColMovieFileSize"] = or["ColMovieFileSize"];
					rr["ColMovieFileSec"] = or["ColMovieFileSec"];
					rr["ColModifedTime"] = or["ColModifedTime"];
					rr["ColChecked"] = or["ColChecked"];
					rr["ColLevel"] = or["ColLevel"];
					// Online rows whose index is at or past config.currentUploads get status 2
					// rather than 0. For example, with currentUploads 3, the row at index 4 gets
					// 2.
					if(i >= config.currentUploads)
					{
						rr["ColStatus"] = 2;//UPDATE
					}
					else
					{
						rr["ColStatus"] = 0;//ONLINE
					}
					udl.dtFile.Rows.Add(rr);
				}
				else
				{
					nr["ColAttrFile"] = or["ColAttrFile"];
					if(i >= config.currentUploads)
					{
						nr["ColStatus"] = 2;//UPDATE
					}
					else
					{
						nr["ColStatus"] = 0;//ONLINE
					}
				}
			}
			#endregion P2Pリストの作成
			#region サムネイルのDL
			bool isUpdated = false;
			for(int i = 0; i < udl.dtFile.Rows.Count; i++)
			{
				isUpdated = false;
				r = udl.dtFile.Rows[i];
				if(r["ColAttrFile"] != null)
				{
					// Rows with status 2 are skipped, so nothing is fetched for them and their
					// ColAttrFile keeps the full remote path.
					if((int)r["ColStatus"] != 2)
					{
						#region 属性ファイルのDL
						string localAttrFile =  A_MV_ALBUM.p2pFolder + Path.DirectorySeparatorChar + nickName + Path.DirectorySeparatorChar + Path.GetFileName((string)r["ColAttrFile"]);
						// Each file is fetched over its own connection to port 6310, and only when
						// online and not yet on disk, so files already fetched are not requested
						// again.
						if(isOnline && !File.Exists(localAttrFile))
						{
							startFrm.StatusPrint(0,Path.GetFileName((string)r["ColAttrFile"]) + " のサムネイル情報の取得を開始します。");
							P2PComm c  = new P2PComm();
							c.Connect(this.ipAddr, 6310, A_MV_ALBUM.clientTimeout);
							c.GetFile(config.nickName, (string)r["ColAttrFile"], localAttrFile);
							c.Close();
							isUpdated = true;
						}
						#endregion
						FileEval fe  = FileEval.ReadFileEval(localAttrFile);
						#region サムネイルファイルのDL
						if(fe != null)
						{
							for(int j = 0; j < fe.nImgs; j++)
							{
								string lvlnstr = String.Format("{0:D2}", j);
								string dir = Path.GetDirectoryName((string)r["ColAttrFile"]);
								// Thumbnail names are the movie's base name plus a two-digit
								// index. For a movie "clip.avi" and j = 3, this gives
								// "clip03.jpg", looked up in the remote attribute file's folder.
								string remThumbFile = dir + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(fe.movieFile) + lvlnstr + ".jpg";
								string localThumbFile = A_MV_ALBUM.p2pFolder + Path.DirectorySeparatorChar + nickName + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(fe.movieFile) + lvlnstr + ".jpg";
								if(isOnline && !File.Exists(localThumbFile))
								{
									P2PComm t  = new P2PComm();
									t.Connect(this.ipAddr, 6310, A_MV_ALBUM.clientTimeout);
									t.GetFile(config.nickName, remThumbFile, localThumbFile);
									t.Close();
									isUpdated = true;
								}
							}
						}
						#endregion
						// The path is cut down to its bare file name, which showMergeList joins to
						// the member folder to find the local attribute file.
						r["ColAttrFile"] = Path.GetFileName((string)r["ColAttrFile"]);
					}
					// The list is rebuilt after each row that fetched something, so thumbnails
					// appear while the loop is still running.
					if(isUpdated)
					{
						showMergeList(true);
					}
				}
			}
			// isUpdated now holds only the last row's result; if that row fetched nothing, the
			// list is rebuilt once more here.
			if(!isUpdated)
			{
				showMergeList(true);
			}
			#endregion サムネイルのDL
		}

		/// <summary>
		/// Simulates a click on every thumbnail whose command button shows "中止", for the thumbnails
		/// created so far.
		/// </summary>
		public void StopDownloading()
		{
			for(int i = 0; i < dtList.Rows.Count; i++)
			{
				if(dtList.Rows[i]["ColUcThumb"] != System.DBNull.Value)
				{
					UcThumb ucth = (UcThumb)dtList.Rows[i]["ColUcThumb"];
					if(ucth.btnCmd.Text == "中止")
					{
						ucth.btnCmd_Click(null,null);
					}
				}
			}
		}

		public void ClearList()
		{
			// The paired decrement and increment leave i at 0, so each pass removes the first row
			// until the table is empty; each thumbnail's files are closed and the control is
			// disposed before its row goes.
			for(int i = 0; i < dtList.Rows.Count; i--,i++)
			{
				if(dtList.Rows[i]["ColUcThumb"] != System.DBNull.Value)
				{
					UcThumb ucth = (UcThumb)dtList.Rows[i]["ColUcThumb"];
					pnlList.Controls.Remove(ucth);
					ucth.CloseFiles();
					ucth.Dispose();

				}
				dtList.Rows.RemoveAt(i);
			}
			pnlList.Controls.Clear();
		}


		//UDLとili-locaのマージ
		public void showMergeList(bool isfromTop)
		{
			ClearList();
			foreach(DataRow r in dtList.Rows)
			{
				r["ColCheck"] = false;
			}
			//P2Pリスト作成
			foreach(DataRow r in udl.dtFile.Rows)
			{
				FileEval fe = null;
				string localAttrFile =  A_MV_ALBUM.p2pFolder + Path.DirectorySeparatorChar + nickName + Path.DirectorySeparatorChar + (string)r["ColAttrFile"];

				// ShowMode 0 means the full attribute file is on disk; otherwise ShowMode 1, and a
				// FileEval is built from the listing's movie name, size, length and level.
				DataRow nr = dtList.NewRow();
				//サムネイルがダウンロード済みか
				if(File.Exists(localAttrFile))
				{
					fe = FileEval.ReadFileEval(localAttrFile);
					nr["ColShowMode"] = 0;
				}
				else
				{
					fe = new FileEval();
					fe.movieFile = (string)r["ColMovieFile"];
					fe.movieFileSize = Convert.ToInt32(r["ColMovieFileSize"]);
					fe.movieFileSec = Convert.ToInt32(r["ColMovieFileSec"]);
					fe.level = Convert.ToInt32(r["ColLevel"]);
					nr["ColShowMode"] = 1;
				}
				nr["ColMovieFile"] = r["ColMovieFile"];
				// Movie file plus this folder is dtList's primary key, so two listing rows with
				// the same movie name make Rows.Add throw.
				nr["ColOrgDirName"] = A_MV_ALBUM.p2pFolder + Path.DirectorySeparatorChar + nickName;
				nr["ColFileEval"] = fe;
				nr["ColCheck"] = true;
				nr["ColUcThumb"] = System.DBNull.Value;
				// Status 2 overrides ShowMode to 2, and only status 1 marks the row offline.
				if((int)r["ColStatus"] == 2)
				{
					nr["ColShowMode"] = 2;
					nr["ColOffline"] = false;
				}
				else if((int)r["ColStatus"] == 1)
				{
					nr["ColOffline"] = true;
				}
				else
				{
					nr["ColOffline"] = false;
				}
				nr["ColFSize"] = r["ColMovieFileSize"];
				nr["ColLevel"] = r["ColLevel"];
				// -999 marks a row as not queued; dequeue puts back the same value.
				nr["ColPrio"] = -999;
				dtList.Rows.Add(nr);
			}
			showSortList(isfromTop);
		}

		//メインイメージリストの表示
		private void showSortList(bool isfromTop)
		{
			//前ほかのリストボックスビューを表示初期化しておく
			pnlList.Controls.Clear();
			if(startFrm.isDebug)
			{
				dgList.Visible = true;
			}
			if(isfromTop)
			{
				nStartInList = 0;
			}
			dtListView = dtList.DefaultView ;//ソート用ビュー
			// Index 0 clears the sort; 1 sorts by name; 2 sorts by size and 3 by level, both
			// largest first.
			if(cbSort.SelectedIndex == 0)
			{
				dtListView.Sort = null;
			}
			if(cbSort.SelectedIndex == 1)
			{
				dtListView.Sort = "ColMovieFile";
			}
			else if(cbSort.SelectedIndex == 2)
			{
				dtListView.Sort = "ColFSize DESC";
			}
			else if(cbSort.SelectedIndex == 3)
			{
				dtListView.Sort = "ColLevel DESC";
			}

			int top = 0;
			//ボタンスイッチ
			if(dtListView.Count > config.numInList)
			{
				if(nStartInList + config.numInList < dtListView.Count)
				{
					btnPageUp.Enabled = true;
				}
				else
				{
					btnPageUp.Enabled = false;
				}
				if(0 < nStartInList)
				{
					btnPageDn.Enabled = true;
				}
				else
				{
					btnPageDn.Enabled = false;
				}
			}
			else
			{
				btnPageUp.Enabled = false;
				btnPageDn.Enabled = false;
			}
			//表示
			if(dtListView.Count > 0)
			{
				int startnum = nStartInList + 1;
				int endnum;
				if(nStartInList + config.numInList < dtListView.Count)
				{
					endnum = nStartInList + config.numInList;
				}
				else
				{
					endnum = dtListView.Count;
				}
				lblPage.Text = startnum.ToString() + "-" + endnum.ToString() + "/" + dtListView.Count.ToString();
			}
			Console.WriteLine("List from " + nStartInList + " to " +(nStartInList + config.numInList));
			if(dgList.Visible)
			{
				pnlList.Controls.Add(dgList);
				dgList.DataSource = dtListView;
				top += dgList.Height + 5;
			}
			UcThumb ucth;
			for(int i = 0; i < dtListView.Count; i++)
			{
				if(i >= nStartInList)
				{
					if(nStartInList + config.numInList <= i)
					{
						break;
					}
					// A thumbnail stored in the row is reused and its current showMode copied back
					// into the row; otherwise a new one is created in P2P mode and wired to redraw
					// the list when it raises MyEvent.
					if(dtListView[i]["ColUcThumb"] == System.DBNull.Value)
					{
						ucth = new UcThumb();
						ucth.isP2PMode = true;
						ucth.ipAddr = ipAddr;
						ucth.nickName = nickName;
						ucth.myNickName = config.nickName;
						ucth.ucP2p = this;
						ucth.MyEvent += new System.EventHandler(this.ucThumb_MyEvent);

					}
					else
					{
						ucth = (UcThumb)dtListView[i]["ColUcThumb"];
						dtListView[i]["ColShowMode"] = ucth.showMode;
					}
					ucth.format = cbThumb.SelectedIndex;
					ucth.isSeparateWmp = config.isSeparateWmp;
					ucth.dirName = (string)dtListView[i]["ColOrgDirName"];
					if(dtListView[i]["ColFileEval"] != System.DBNull.Value)
					{
						ucth.fe = (FileEval)dtListView[i]["ColFileEval"];
						ucth.isP2PMode = true;
						ucth.isOffline = (bool)dtListView[i]["ColOffline"];
						ucth.showMode = (int)dtListView[i]["ColShowMode"];
						ucth.startFrm = startFrm;
						ucth.netCtrl = config.netCtrl;
						ucth.isRegisted = config.isRegisted;
						ucth.autoPlayNext = config.autoPlayNext;
						ucth.showContents();
						//前リストビューにつけたして表示する
						pnlList.Controls.Add(ucth);
						// Controls are stacked from the top of the panel, below the debug grid
						// when it is shown.
						ucth.Location = new Point(0, top);
						top += ucth.Size.Height;
						//行に情報保存
						dtListView[i]["ColUcThumb"] = ucth;
					}
				}
			}
			pnlList.Focus();
			pnlList.Refresh();
		}

		private void refreshQueue()
		{
			foreach(DataRow r in dtList.Rows)
			{
				r["ColCheck"] = false;
				r["ColPrio"] = -1;
			}
		}

		/// <summary>
		/// Returns -1 without queuing while the shared count is above config.numCurUp. Otherwise
		/// the matching row's ColPrio becomes the new shared count, its queue position, and that
		/// count is returned.
		/// </summary>
		public int enqueue(UcThumb sender)
		{
			if(A_MV_ALBUM.numDnQ > config.numCurUp)
			{
				return -1;
			}
			foreach(DataRow r in dtList.Rows)
			{
				// This compares object references, so only the row holding this exact thumbnail
				// control matches.
				if(r["ColUcThumb"] == sender)
				{
					A_MV_ALBUM.numDnQ++;
					numDnQInP2P++;
					r["ColPrio"] = A_MV_ALBUM.numDnQ;
				}
			}
			startFrm.dispQueueStatus();
			return A_MV_ALBUM.numDnQ;
		}
		public int dequeue(UcThumb sender)
		{
			foreach(DataRow r in dtList.Rows)
			{
				if(r["ColUcThumb"] == sender)
				{
					A_MV_ALBUM.numDnQ--;
					numDnQInP2P--;
					r["ColPrio"] = -999;
				}
			}
			startFrm.dispQueueStatus();
			return A_MV_ALBUM.numDnQ;
		}

		/// <summary>
		/// Both selection handlers store the pair of choices through the start form, then redraw
		/// the current page without going back to the first one.
		/// </summary>
		private void cbSort_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			startFrm.SetP2PConfig(cbSort.SelectedIndex, cbThumb.SelectedIndex);
			showSortList(false);
		}

		private void cbThumb_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			startFrm.SetP2PConfig(cbSort.SelectedIndex, cbThumb.SelectedIndex);
			showSortList(false);
		}

		/// <summary>
		/// Moves one page forward; the button is enabled only while a further page exists.
		/// </summary>
		private void btnPageUp_Click(object sender, System.EventArgs e)
		{
			nStartInList += config.numInList;
			showSortList(false);
		}

		private void btnPageDn_Click(object sender, System.EventArgs e)
		{
			nStartInList -= config.numInList;
			showSortList(false);
		}

		private void ucThumb_MyEvent(object sender, System.EventArgs e)
		{
			showSortList(false);
		}
	}

	/// <summary>
	/// Holds an integer level value, lvl, for an event.
	/// </summary>
	public class LevelEventArgs : System.EventArgs
	{
		public int	lvl;
	
		public LevelEventArgs(int level)
		{
			this.lvl = level;
		}
	}
}
