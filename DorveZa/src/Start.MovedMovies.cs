/*
 * Resolves a movie path that may no longer exist, and hosts the image-view and relink buttons.
 * FileExistWithReplaceString sends names beginning "DVD_Video-" to the DVD check and all others to
 * the plain-file check. Each check first tries the path as given and then retries with each
 * non-empty From/To substitution from the three text-box pairs, applied in order 1, 2, 3. Each
 * substitution starts again from the original path, and the first hit is reported to the status
 * bar and returned. btnReLink_Click feeds each album row's XML data to A_MV_ALBUM.findFolder, with
 * the thumbnail format temporarily set to index 0.
 */
using Microsoft.Win32;
using System;
using System.Windows.Forms;
using System.IO;
using System.Data;
using Microsoft.VisualBasic;
using System.Resources;

namespace DorveZa
{
	public partial class Start : System.Windows.Forms.Form
	{
		protected static bool didCommentChanged = false;
        private static int currentNumForOpLimit = 4;

		/// <summary>
		/// Chooses the Japanese or English wording by the "LANG" resource string. It reports which
		/// From/To pair located the file and shows only the file name, not the full path.
		/// </summary>
		private void StatusPrintFindReplace(string from, string to, string org)
		{
			if(RM.l.GetString("LANG")=="JP")
				StatusPrint(0,from+"を"+to+"に変更したら動画が見つかりました:"+Path.GetFileName(org));
			else
				StatusPrint(0,"Found file when replaced from \""+from+"\" to \""+to+" :"+Path.GetFileName(org));
		}

		/// <summary>
		/// Returns org itself if it exists, otherwise the first substituted path that exists, or
		/// null if none does. For example, "D:\Movies\a.avi" with From1 "d:\" and To1 "E:\" is
		/// retried as "E:\Movies\a.avi", because the match ignores case.
		/// </summary>
		private string NormalFileExistWithReplaceString(string org)
		{
			if(File.Exists(org)) return org;

			string orgOrg = org;

			// 文字を置換したpathでファイルが存在するかチェックする
			if(tbFrom1.Text.Length>0)
			{
				// Start 1 and count -1 replace every occurrence, and CompareMethod.Text makes the
				// match case-insensitive.
				org=Strings.Replace(org, tbFrom1.Text, tbTo1.Text, 1, -1, CompareMethod.Text);
				// An unchanged string is the path already known to be missing, so it is not tested
				// again.
				if(org!=orgOrg && File.Exists(org))
				{
					StatusPrintFindReplace(tbFrom1.Text, tbTo1.Text, org);
					return org;
				}
			}

			if(tbFrom2.Text.Length>0)
			{
				// Resets to the original so that the substitutions never stack on each other.
				org = orgOrg;
				org=Strings.Replace(org, tbFrom2.Text, tbTo2.Text, 1, -1, CompareMethod.Text);
				if(org!=orgOrg && File.Exists(org))
				{
					StatusPrintFindReplace(tbFrom2.Text, tbTo2.Text, org);
					return org;
				}
			}

			if(tbFrom3.Text.Length>0)
			{
				org = orgOrg;
				org=Strings.Replace(org, tbFrom3.Text, tbTo3.Text, 1, -1, CompareMethod.Text);
				if(org!=orgOrg && File.Exists(org))
				{
					StatusPrintFindReplace(tbFrom3.Text, tbTo3.Text, org);
					return org;
				}
			}

			return null;
		}

		/// <summary>
		/// Strips the 24-character "DVD_Video-yyMMdd-HHmmss-" prefix and takes the directory part,
		/// leaving the folder name. The entry matches only if that folder exists and its creation
		/// time, formatted to the second, equals the stamp in the name. org must be at least 24
		/// characters long, or Substring throws.
		/// </summary>
		private string DvdFileExistWithReplaceString(string org)
		{
			//DVDの場合は、orgは「DVD_Video-yyMMdd-HHmmss-folder名」＋「\」＋「vts_xx_y.vob」になっている
			//ので、このフォルダの作成時間を同じpathで調べる

			string orgFolder;

			// Only the length of this literal is used, as the prefix width to skip.
			orgFolder = org.Substring("DVD_Video-yyMMdd-HHmmss-".Length);
			orgFolder = Path.GetDirectoryName(orgFolder);
			if(Directory.Exists(orgFolder))
			{
				DateTime orgCt = Directory.GetCreationTime(orgFolder);
				string orgTimeString = orgCt.ToString("yyMMdd-HHmmss");
				// A folder with the same name but a different creation time is treated as a
				// different disc and does not match.
				if(org.StartsWith("DVD_Video-"+orgTimeString))
				{
					return org;
				}
			}

			// 文字を置換したpathでファイルが存在するかチェックする
			string orgOrg = org;
			if(tbFrom1.Text.Length>0)
			{
				org = orgOrg;
				// Unlike the plain-file check, this replacement is case-sensitive and runs on the
				// whole string, prefix included.
				org = org.Replace(tbFrom1.Text, tbTo1.Text);
				orgFolder = org.Substring("DVD_Video-yyMMdd-HHmmss-".Length);
				orgFolder = Path.GetDirectoryName(orgFolder);
				if(Directory.Exists(orgFolder))
				{
					DateTime orgCt = Directory.GetCreationTime(orgFolder);
					string orgTimeString = orgCt.ToString("yyMMdd-HHmmss");
					if(org.StartsWith("DVD_Video-"+orgTimeString))
					{
						StatusPrintFindReplace(tbFrom1.Text, tbTo1.Text, org);
						return org;
					}
				}
			}

			if(tbFrom2.Text.Length>0)
			{
				org = orgOrg;
				org = org.Replace(tbFrom2.Text, tbTo2.Text);
				orgFolder = org.Substring("DVD_Video-yyMMdd-HHmmss-".Length);
				orgFolder = Path.GetDirectoryName(orgFolder);
				if(Directory.Exists(orgFolder))
				{
					DateTime orgCt = Directory.GetCreationTime(orgFolder);
					string orgTimeString = orgCt.ToString("yyMMdd-HHmmss");
					if(org.StartsWith("DVD_Video-"+orgTimeString))
					{
						StatusPrintFindReplace(tbFrom2.Text, tbTo2.Text, org);
						return org;
					}
				}
			}
			
			
			if(tbFrom3.Text.Length>0)
			{
				org = orgOrg;
				org = org.Replace(tbFrom3.Text, tbTo3.Text);
				orgFolder = org.Substring("DVD_Video-yyMMdd-HHmmss-".Length);
				orgFolder = Path.GetDirectoryName(orgFolder);
				if(Directory.Exists(orgFolder))
				{
					DateTime orgCt = Directory.GetCreationTime(orgFolder);
					string orgTimeString = orgCt.ToString("yyMMdd-HHmmss");
					if(org.StartsWith("DVD_Video-"+orgTimeString))
					{
						StatusPrintFindReplace(tbFrom3.Text, tbTo3.Text, org);
						return org;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Only the "DVD_Video-" prefix decides which check runs. org must be non-null.
		/// </summary>
		public string FileExistWithReplaceString(string org)
		{
			if(org.StartsWith("DVD_Video-"))
				return DvdFileExistWithReplaceString(org);
			else
				return NormalFileExistWithReplaceString(org);
		}

		/// <summary>
		/// For an unregistered configuration, this only posts the function-limit message with the
		/// extra true flag.
		/// </summary>
		private void cbAlbum_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(!config.isRegisted)
			{
				StatusPrint(2, RM.l.GetString("MSG_FUNC_LIMIT"), true);
				return;
			}
		}

		private void pnlMerge_Click(object sender, System.EventArgs e)
		{
			// Writes the merge panel's current scroll offset to the console.
			Console.WriteLine("AutoScrollPosition={0}", pnlMerge.AutoScrollPosition);
		}

		/// <summary>
		/// Stops if the operation-limit check reports true, then requires at least one selected
		/// folder row. The ImgView dialog is modal and receives the merge view and this form, and
		/// folders are reloaded only if it reports a change.
		/// </summary>
		private void btnImgView_Click(object sender, System.EventArgs e)
		{
			if(showMsgWhenOverOpLimit()) return;

			// リストが選択されているか確認
			int nSel=0;
			for(int r = 0; r < dtDirName.Rows.Count; r++ )
			{
				if(dgLocalFolder.IsSelected(r))
					nSel++;
			}
			if(nSel==0)
			{
				StatusPrint(2, RM.l.GetString("START_SM_IV"));
				return;
			}

			// 画像管理フォームを開く
			ImgView imgViewFrm = new ImgView();
			imgViewFrm.dvMerge=dtMergeView;
			imgViewFrm.startFrm=this;
			imgViewFrm.isSeparateWmp=config.isSeparateWmp;
			imgViewFrm.ShowDialog(this);
			if(imgViewFrm.didChanged)
			{
				refreshFolders(0);
			}
		}

		private void dgLocalFolder_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			DataGrid.HitTestInfo hti = dgLocalFolder.HitTest(e.X, e.Y);
			// Row -1 means the click was outside any row. Clicks in the first two columns also
			// select the row, and the merge list is rebuilt in every case.
			if (hti.Row >= 0 && hti.Column <=1) 
			{
				dgLocalFolder.Select(hti.Row);
			}

			showMergeList();
		}

		/// <summary>
		/// Requires a selected folder row and a folder plus copy flag from DirPicker. Each merge
		/// row that has an album folder is then searched for by its XML record.
		/// </summary>
		private void btnReLink_Click(object sender, System.EventArgs e)
		{
			string targetFol;
			bool isCopy=false;

			// 検索できる行が選択されているか確認
			int nSel=0;
			for(int r = 0; r < dtDirName.Rows.Count; r++ )
			{
				if(dgLocalFolder.IsSelected(r))
					nSel++;
			}
			if(nSel==0)
			{
				StatusPrint(2, RM.l.GetString("START_SM_RELINK"));
				return;
			}
			
			// 検索対象フォルダを取得
			DirPicker dp=new DirPicker(RM.l.GetString("START_DP_DISCRIPT"));
			DialogResult result = dp.ShowDialog();
			if (result == DialogResult.OK)
			{
				targetFol=dp.DirectoryPath;
				isCopy=dp.isCopy;
			}
			else
				return;

			// Repaints the form after the picker closes and before the long loop that follows.
			this.Refresh();
			// サムネールを車用にする
			int currentThumbFormatNo=cbThumb.SelectedIndex;
			// The user's thumbnail format is saved here and restored after the loop.
			cbThumb.SelectedIndex=0;

			// 表示周りをクリアする
			tbDrag.Clear();
			refreshFolders(0);

			// 各aaeファイルをチェックし、動画ファイルが存在しなければ検索する
			for(int r = 0; r < dtMerge.Rows.Count; r++ )
			{
				// Rows without an album folder have no XML record to read and are skipped.
				if(dtMerge.Rows[r]["ColOrgDirName"]!=System.DBNull.Value)
				{
					// アルバムフォルダ名を取得
					string orgDir = (string)dtMerge.Rows[r]["ColOrgDirName"];
					// このファイルアルバム＋ファイル名＋拡張子が対象アルバムデータ名
					string aaeFile = Path.Combine(orgDir, Path.GetFileNameWithoutExtension((string)dtMerge.Rows[r]["ColMovieFile"])+".xml");
					// ファイルが存在すれば、データを読み出して評価
					if(File.Exists(aaeFile))
					{
						// A file that cannot be read as a FileEval yields null and is skipped.
						FileEval rfe=FileEval.ReadFileEval(aaeFile);
						if(rfe!=null)
						{
							// 検索処理にまわす
							A_MV_ALBUM.findFolder((string)dtMerge.Rows[r]["ColOrgDirName"], targetFol, rfe, this, isCopy);
						}
					}
				}
			}
			cbThumb.SelectedIndex=currentThumbFormatNo;
			// Reloads again so the list shows the results of the relink.
			refreshFolders(0);
 		}

        public delegate string MyDelegate(int myInt);

	}
}
