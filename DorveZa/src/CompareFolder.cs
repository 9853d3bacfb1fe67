/*
 * Checks that each file under the first folder tree has a file at the same relative path under the
 * second tree, with equal size and equal bytes at sampled offsets. Compare brackets the walk with
 * start and end messages, and compFolder recurses through the tree, reporting each problem to the
 * Start object with code 2.
 */
using System;
using System.IO;

namespace DorveZa {
    public class CompareFolder
    {
        private string fdr1;
        private string fdr2;
        private Start st;

        public CompareFolder(string folder1, string folder2, Start start) {
            this.fdr1 = folder1;
            this.fdr2 = folder2;
            this.st = start;
        }

        //フォルダを比較する
		private int compFolder(string folder1, string folder2)	//ここでは個々のファイルまで調べている。
		{
			int i;
			string[] fd1;	//フォルダのサブフォルダを取り出す
			string[] fl1;	//フォルダ内のファイル
			string fname;	//比較ファイル名
			bool complete;	//比較状態
			int rb1,rb2;
			int h;

            try {
  		    fd1 = System.IO.Directory.GetDirectories(folder1);
			string[] f;
			// Only the top-level call adds folder1 itself, so the root's own files are checked; a
			// subfolder's files are already checked by its parent's loop.
			if(fdr1 == folder1) {
				f = new string[fd1.Length+1];
				f[0] = folder1;
				for(h=0;h<fd1.Length;h++) { f[h+1] = fd1[h]; }
			} else {
				f = fd1;
			}
			for(i=0;i<f.Length;i++) {
				fl1 = System.IO.Directory.GetFiles(f[i],"*.*");	//フォルダ内のファイル名一覧をもらう
				foreach(string x in fl1) {
					complete = true;
					// The path is cut at the first root, and folder2 stays the second root through
					// recursion: with roots A and B, A\s\x.txt maps to B\s\x.txt.
					fname = x.Substring(fdr1.Length);
					fname = folder2 + fname;
					//対応するファイルが無くなった場合はエラー扱い
					if(System.IO.File.Exists(fname) == false) {
						st.StatusPrint(2,"比較先にファイルが見つかりません：" + x + ", " + fname);
						complete = false;
						continue;
					}
					//ファイルの比較
					System.IO.FileStream stream1 = null;
					System.IO.FileStream stream2 = null;
					try {
						stream1 = new System.IO.FileStream(x,FileMode.Open,FileAccess.Read,FileShare.Read);
						long delta;	//比較間隔 = ファイルサイズ/10
						long fsz1 = stream1.Length;
						stream2 = new System.IO.FileStream(fname,FileMode.Open,FileAccess.Read,FileShare.Read);
						long fsz2 = stream2.Length;
						if(fsz1 != fsz2) {
							st.StatusPrint(2,"ファイルのサイズが異なります。：" + x + ", " + fname);
							complete = false;
						} else {
							// A 25-byte file gives step 2 and checks offsets 0 to 24. Files under
							// 10 bytes give step 0, which is raised to 1 so that the loop still
							// advances.
							delta = fsz1/10;
							if(delta < 1) delta = 1;
							for(long j=0;j<fsz1;j+=delta) {
								stream1.Position = j;
								stream2.Position = j;
								rb1 = stream1.ReadByte();
								rb2 = stream2.ReadByte();
								if(rb1 != rb2) {
									st.StatusPrint(2,"ファイルの内容が異なります(" + j + ")：" + x + ", " + fname);
									complete = false;
									break;
								}
							}
						}
		
					} catch {
						st.StatusPrint(2,"ファイルの読み込み処理に失敗しました："+ x + ", " + fname);
						complete = false;
					} finally {
						if(stream1 != null) stream1.Close();
						if(stream2 != null) stream2.Close();
					}
				}
				// The recursion lists the subfolders of this subfolder.
				if(f[i] != folder1) {
					compFolder(f[i],folder2);
				}
			}

            }
            catch (Exception e)
            {
                // A listing failure skips the rest of this folder's entries.
                st.StatusPrint(2, "フォルダの読み込み処理に失敗しました：" + folder1 + ", " + e.Message);
            }
			return(0);
		}

		public int Compare() {
			st.StatusPrint(0, "ファイル比較を開始します。比較エラーのみ表示されます。");
			compFolder(fdr1,fdr2);
			st.StatusPrint(0, "ファイル比較が終了しました。");
			return(0);
		}
	}
}
