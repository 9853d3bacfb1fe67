/*
 * A non-visual user control whose DataSet holds one folder row (comment and path) and a table of
 * movie entries, one row per attribute XML file. ReadFile loads the DataSet from XML, and
 * WriteFile saves it back after putting comment and dirPath into the folder row. UpdateCash
 * reconciles the file table with the *.xml files in relativeFolderPath, which ReadFile sets, so
 * ReadFile has to run first. CheckPerfectAsP2P checks that every listed attribute file and its
 * numbered JPEG images exist. addFilesInfo copies rows with status 1 from another instance.
 */
using System;
using System.Data;
using System.Runtime;
using System.IO;

namespace DorveZa
{

	/// <summary>
	/// UcDirList の概要の説明です。
	/// </summary>
	public class UcDirList : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// The XML file's folder relative to the current directory, set by ReadFile and listed by
		/// UpdateCash.
		/// </summary>
		public string relativeFolderPath;
		public string comment;
		public Start startFrm;
		private System.Data.DataColumn dcComment;

		private System.ComponentModel.Container components = null;
		private System.Data.DataSet dsFileList;
		private System.Data.DataTable dtFolder;
		/// <summary>
		/// Column order is 0 attribute file name (primary key), 1 movie, 2 size, 3 seconds, 4
		/// modified-time string, 5 checked, 6 level, 7 status, 8 comment. UpdateCash writes by
		/// these indexes, so the order set in InitializeComponent must stay as it is.
		/// </summary>
		public System.Data.DataTable dtFile;
		private System.Data.DataColumn dcMovieFile;
		private System.Data.DataColumn dcMovieFileSize;
		private System.Data.DataColumn dcMovieFileSec;
		private System.Data.DataColumn dcModifedTime;
		private System.Data.DataColumn dcAttrFile;
		private System.Data.DataColumn dcChecked;
		private System.Data.DataColumn dcLevel;
		private System.Data.DataColumn dcMovieComment;
		private System.Data.DataColumn dcStatus;
		private System.Data.DataColumn dcDirPath;
		/// <summary>
		/// Count of rows with status 1 whose movie file exists, recomputed by UpdateCash.
		/// </summary>
		public int nUploads = 0;
		public string dirPath = "";

		public UcDirList()
		{
			// この呼び出しは Windows.Forms フォーム デザイナで必要です。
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
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.dsFileList = new System.Data.DataSet();
			this.dtFolder = new System.Data.DataTable();
			this.dcComment = new System.Data.DataColumn();
			this.dtFile = new System.Data.DataTable();
			this.dcAttrFile = new System.Data.DataColumn();
			this.dcMovieFile = new System.Data.DataColumn();
			this.dcMovieFileSize = new System.Data.DataColumn();
			this.dcMovieFileSec = new System.Data.DataColumn();
			this.dcModifedTime = new System.Data.DataColumn();
			this.dcChecked = new System.Data.DataColumn();
			this.dcLevel = new System.Data.DataColumn();
			this.dcStatus = new System.Data.DataColumn();
			this.dcMovieComment = new System.Data.DataColumn();
			this.dcDirPath = new System.Data.DataColumn();
			((System.ComponentModel.ISupportInitialize)(this.dsFileList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dtFolder)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dtFile)).BeginInit();
			// 
			// dsFileList
			// 
			this.dsFileList.DataSetName = "dsFileList";
			this.dsFileList.Locale = new System.Globalization.CultureInfo("ja-JP");
			this.dsFileList.Tables.AddRange(new System.Data.DataTable[] {
																			this.dtFolder,
																			this.dtFile});
			// 
			// dtFolder
			// 
			this.dtFolder.Columns.AddRange(new System.Data.DataColumn[] {
																			this.dcComment,
																			this.dcDirPath});
			this.dtFolder.TableName = "dtFolder";
			// 
			// dcComment
			// 
			this.dcComment.ColumnName = "ColComment";
			// 
			// dtFile
			// 
			this.dtFile.Columns.AddRange(new System.Data.DataColumn[] {
																		  this.dcAttrFile,
																		  this.dcMovieFile,
																		  this.dcMovieFileSize,
																		  this.dcMovieFileSec,
																		  this.dcModifedTime,
																		  this.dcChecked,
																		  this.dcLevel,
																		  this.dcStatus,
																		  this.dcMovieComment});
			this.dtFile.Constraints.AddRange(new System.Data.Constraint[] {
																			  new System.Data.UniqueConstraint("Constraint1", new string[] {
																																				 "ColAttrFile"}, true)});
			this.dtFile.PrimaryKey = new System.Data.DataColumn[] {
																	  this.dcAttrFile};
			this.dtFile.TableName = "dtFile";
			// 
			// dcAttrFile
			// 
			this.dcAttrFile.AllowDBNull = false;
			this.dcAttrFile.ColumnName = "ColAttrFile";
			// 
			// dcMovieFile
			// 
			this.dcMovieFile.ColumnName = "ColMovieFile";
			// 
			// dcMovieFileSize
			// 
			this.dcMovieFileSize.ColumnName = "ColMovieFileSize";
			// 
			// dcMovieFileSec
			// 
			this.dcMovieFileSec.ColumnName = "ColMovieFileSec";
			// 
			// dcModifedTime
			// 
			this.dcModifedTime.ColumnName = "ColModifedTime";
			// 
			// dcChecked
			// 
			this.dcChecked.ColumnName = "ColChecked";
			this.dcChecked.DataType = typeof(System.Boolean);
			// 
			// dcLevel
			// 
			this.dcLevel.ColumnName = "ColLevel";
			// 
			// dcStatus
			// 
			this.dcStatus.ColumnName = "ColStatus";
			this.dcStatus.DataType = typeof(int);
			// 
			// dcMovieComment
			// 
			this.dcMovieComment.ColumnName = "ColComment";
			// 
			// dcDirPath
			// 
			this.dcDirPath.ColumnName = "ColDirPath";
			// 
			// UcDirList
			// 
			this.Name = "UcDirList";
			((System.ComponentModel.ISupportInitialize)(this.dsFileList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dtFolder)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dtFile)).EndInit();

		}
		#endregion

		/// <summary>
		/// dtFolder is kept to a single row, created on the first save and overwritten after that.
		/// </summary>
		public bool WriteFile(string xmlPath)
		{
			try
			{
				if (dtFolder.Rows.Count == 0)
				{
					DataRow dr = dtFolder.NewRow();
					dr["ColComment"] = this.comment;
					dr["ColDirPath"] = this.dirPath;
					dtFolder.Rows.Add(dr);
				}
				else
				{
					dtFolder.Rows[0]["ColComment"] = this.comment;
					dtFolder.Rows[0]["ColDirPath"] = this.dirPath;
				}
				dsFileList.WriteXml(xmlPath);
				return true;
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(e.ToString() + ":設定ファイルの書き込みが出来ません。",null,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
				return false;
			}
		}

		public bool ReadFile(string xmlPath)
		{
			string beforeCurrentDir = Path.GetFullPath(".");
			string fullFolderPath = Path.GetFullPath(Path.GetDirectoryName(xmlPath));
			// Strips the current directory and its separator, so current "C:\work" and folder
			// "C:\work\ALBUM-01" give "ALBUM-01". This runs before the try, so the XML's folder
			// must lie below the current directory.
			relativeFolderPath = fullFolderPath.Substring(beforeCurrentDir.Length + 1);
			
			try
			{
				dsFileList.ReadXml(xmlPath);
				if (dtFolder.Rows.Count > 0)
				{
					// Null cells become empty strings, so callers never see DBNull.
					if (dtFolder.Rows[0]["ColComment"] != DBNull.Value)
					{
						this.comment = (string)dtFolder.Rows[0]["ColComment"];
					}
					else
					{
						this.comment = "";
					}

					if (dtFolder.Rows[0]["ColDirPath"] != DBNull.Value)
					{
						this.dirPath = (string)dtFolder.Rows[0]["ColDirPath"];
					}
					else
					{
						this.dirPath = "";
					}
				}

				return true;
			}
			catch
			{
				this.comment = "";
				Console.WriteLine(xmlPath + ":設定ファイルの読み込みが出来ません。");
				return false;
			}
		}

		/// <summary>
		/// Attribute paths are rebased onto the XML's folder by file name alone. Images are
		/// expected as the movie's base name plus a two-digit index, so clip.avi with 3 images
		/// needs clip00.jpg to clip02.jpg. The first missing piece returns false.
		/// </summary>
		public bool CheckPerfectAsP2P(string xmlPath)
		{
			string fo = System.IO.Path.GetDirectoryName(xmlPath);
						
			//全ファイルのチェック
			for (int i=0; i<dtFile.Rows.Count; i++)
			{
				string attrFile = (string)dtFile.Rows[i]["ColAttrFile"];
				attrFile = fo + System.IO.Path.DirectorySeparatorChar + System.IO.Path.GetFileName(attrFile);
				if (!System.IO.File.Exists(attrFile))
				{
					return false;
				}

				FileEval fe = FileEval.ReadFileEval(attrFile);
				if (fe == null)
				{
					return false;
				}

				for (int j=0; j<fe.nImgs; j++)
				{
					string ss = j.ToString("D2");
					string imgName = fo + System.IO.Path.DirectorySeparatorChar +
						System.IO.Path.GetFileNameWithoutExtension(fe.movieFile) +
						ss + ".jpg";
					if (!System.IO.File.Exists(imgName))
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Works as mark and sweep. Every row is unmarked, each *.xml on disk marks or refreshes
		/// its row, rows left unmarked are removed, and finally the marks are cleared and upload
		/// status is checked again. Returns whether any row was added, changed or removed.
		/// </summary>
		public bool UpdateCash(string xmlPath)
		{
			//全ファイルにチェックをしない
			bool modified = false;
			int i;
			for (i=0; i<dtFile.Rows.Count; i++)
			{
				dtFile.Rows[i]["ColChecked"] = false;
			}
			nUploads = 0;

			string[] files = System.IO.Directory.GetFiles(this.relativeFolderPath, "*.xml");
			foreach (string file in files)
			{
				string name = System.IO.Path.GetFileName(file);
				// These three list files are not movie entries.
				if (name == "ama-album.xml"
					|| name == "ama-folder.xml"
					|| name == "ama-dnload.xml") continue;
				DateTime dt = System.IO.File.GetLastWriteTime(file);
				DataRow dr = dtFile.Rows.Find(name);

				//見つかった場合
				if (dr != null) 
				{
					// Compares against the stored ToString of the last write time; any difference
					// rereads the attribute file.
					if ((string)dr[4] != dt.ToString())
					{
						FileEval fe = FileEval.ReadFileEval(file);
						if (fe == null) continue; // 読めない登録情報は消えたファイルと同じ扱い
						dr[0] = name;
						dr[1] = fe.movieFile;
						dr[2] = fe.movieFileSize;
						dr[3] = fe.movieFileSec;
						dr[4] = dt.ToString();
						dr[5] = true;
						dr[6] = fe.level;
						dr[7] = fe.upload ? 1 : 0;
						dr[8] = fe.comment;
						Console.WriteLine("更新 : {0} mdfy:{1}", System.IO.Path.GetFileName(file), dt.ToLongTimeString());
						modified = true;
					}
					else
					{
						dr[5] = true;
					}
				}
				else
				{
					FileEval fe = FileEval.ReadFileEval(file);
					if (fe == null) continue; // 読めない登録情報は載せない
					object[] nr = new object[]{
												  name,
												  fe.movieFile,
												  fe.movieFileSize, fe.movieFileSec, dt.ToString(), true,
												  fe.level, fe.upload ? 1 : 0, fe.comment
											  };
					// Find returned null for this key, so LoadDataRow adds the row and accepts it
					// as unchanged.
					dtFile.LoadDataRow(nr, true);
					Console.WriteLine("新規 : {0} mdfy:{1}", System.IO.Path.GetFileName(file), dt.ToLongTimeString());
					modified = true;
				}
			}

			//消えたファイルを反映する
			for (i=0; i<dtFile.Rows.Count; i++)
			{
				if ((bool)dtFile.Rows[i]["ColChecked"] == false){
					Console.WriteLine("削除 : {0}", System.IO.Path.GetFileName((string)dtFile.Rows[i]["ColMovieFile"]));
					modified = true;
					// RemoveAt shifts the later rows down, so i-- makes the loop revisit this
					// index.
					dtFile.Rows.RemoveAt(i);
					i--;
				}
			}

			//Uploadチェックのないファイルと現在の存在をチェックする
			for (i=0; i<dtFile.Rows.Count; i++)
			{
				// Marks are reset here, so ColChecked is false on every row once this returns.
				dtFile.Rows[i]["ColChecked"] = false;

				if (dtFile.Rows[i]["ColStatus"] != DBNull.Value)
				{
					int status = (int)dtFile.Rows[i]["ColStatus"];
					if (status == 1)
					{
						if (File.Exists((string)dtFile.Rows[i]["ColMovieFile"]))
						{
							nUploads++; //アップロードフラグ
						}
						else
						{
							// A status-1 entry whose movie file is gone drops to status 0 and is
							// not counted.
							dtFile.Rows[i]["ColStatus"] = 0;
						}
					}
				}
			}
			return modified;
		}

		/// <summary>
		/// Copies only rows with status 1, prefixing the attribute file with dirPath, so "ALBUM-01"
		/// and "a.xml" give "ALBUM-01\a.xml". A key that already exists in dtFile makes Rows.Add
		/// throw because of the primary key.
		/// </summary>
		public void addFilesInfo(string dirPath, UcDirList org)
		{
			for (int i=0; i<org.dtFile.Rows.Count; i++)
			{
				DataRow r = org.dtFile.Rows[i];
				if (r["ColStatus"] != DBNull.Value && (int)r["ColStatus"] == 1)
				{
					DataRow dr = dtFile.NewRow();
					dr["ColAttrFile"]   = dirPath + System.IO.Path.DirectorySeparatorChar + r["ColAttrFile"];
					dr["ColMovieFile"]     = r["ColMovieFile"];
					dr["ColMovieFileSize"] = r["ColMovieFileSize"];
					dr["ColMovieFileSec"]    = r["ColMovieFileSec"];
					dr["ColModifedTime"] = r["ColModifedTime"];
					dr["ColChecked"]     = r["ColChecked"];
					dr["ColLevel"]     = r["ColLevel"];
					dr["ColStatus"]      = r["ColStatus"];
					dtFile.Rows.Add(dr);
				}
			}
		}
	}
}
