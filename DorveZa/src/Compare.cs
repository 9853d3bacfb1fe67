/*
 * Checks whether folder trees and single files are the same by sampling bytes rather than reading
 * whole files. Mismatches, missing files and read failures are reported through Start.StatusPrint.
 * DoCompare walks the tree under fdr1 and compares each file with the file at the same relative
 * path under fdr2. getHash and compHash split one check into two steps: getHash turns ten sampled
 * bytes into a 20-character hex string, and compHash later checks a file's size and those same
 * bytes against it.
 */
using System;
using System.IO;
using System.Text;

namespace DorveZa
{
	/// <summary>
	/// Compare の概要の説明です。
	/// </summary>
	public class Compare
	{
		private string fdr1;
		private string fdr2;
		private Start st;

		public Compare(string folder1, string folder2, Start start)
		{
			fdr1 = folder1;
			fdr2 = folder2;
			st = start;
		}

		public Compare(Start start)
		{
			fdr1 = null;
			fdr2 = null;
			st = start;
		}

		/// <summary>
		/// Reads offsets 0, n/10, …, 9n/10, so a 1000-byte file is sampled at 0, 100, …, 900. An
		/// empty string means the file could not be read.
		/// </summary>
		public string getHash(string file)
		{
			FileStream fs = null;
			string hash = "";

			try
			{
				fs = new System.IO.FileStream(file, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
				int part;
				long fsize = fs.Length;
				long seek = fsize / 10;
				long pos = 0;
				for (int i=0; i<10; i++)
				{
					fs.Position = pos;
					part = fs.ReadByte();
					hash += ((byte)part).ToString("X2"); // 終端の-1はcompHashと同じく0xFF
					pos += seek;
				}
			}
			catch
			{
				st.StatusPrint(2, RM.l.GetString("SB_SM_RD_FAIL") + file);
				hash = "";
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}

			return hash;
		}

		/// <summary>
		/// fsize and hash must come from the original file through getHash. A different size
		/// returns false without a message, while a hash that is not 20 characters long is
		/// reported.
		/// </summary>
		public bool compHash(long fsize, string hash, string Comparedfile)
		{
			FileStream fs = null;
			bool ret = true;

			try
			{
				fs = new System.IO.FileStream(Comparedfile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
				long size = fs.Length;
				if (size != fsize)
				{
					ret = false;
				}
				else if (hash.Length != 20)
				{
					st.StatusPrint(2, RM.l.GetString("SB_SM_BADHASH") + Comparedfile );
					ret = false;
				}
				else
				{
					byte part, part1;
					// These are the same offsets getHash used, and they line up because the size
					// check above has already required equal sizes.
					long seek = size / 10;
					long pos = 0;
					for (int i=0; i<10; i++)
					{
						fs.Position = pos;
						part = (byte)fs.ReadByte();
						string sub = hash.Substring(i*2, 2);
						part1 = Convert.ToByte(sub, 16);
						pos += seek;
						if (part != part1)
						{
							// pos has already been advanced, so pos - seek is the offset that
							// differed.
							st.StatusPrint(2, RM.l.GetString("SB_SM_DIFF_CONT") + (pos - seek).ToString() + ")：" + Comparedfile);
							ret = false;
							break;
						}
					}
				}
			}
			catch
			{
				st.StatusPrint(2, RM.l.GetString("SB_SM_RD_FAIL") + Comparedfile);
				ret = false;
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}

			return ret;
		}

		/// <summary>
		/// Walks the whole length at a step of size/10, with a minimum of 1. A 25-byte file is
		/// checked at 0, 2, …, 24, and a 5-byte file at every byte.
		/// </summary>
		public bool compFile(string file1, string file2)
		{
			FileStream fs1 = null;
			FileStream fs2 = null;
			bool ret = true;

			try
			{
				fs1 = new System.IO.FileStream(file1, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
				long fsize = fs1.Length;
				fs2 = new System.IO.FileStream(file2, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
				long fsize1 = fs2.Length;

				if (fsize != fsize1)
				{
					st.StatusPrint(2, RM.l.GetString("SB_SM_DIFF_SIZE") + file1 + ", " + file2 );
					ret = false;
				}
				else
				{
					int part, part1;
					long seek = fsize / 10;
					// Without this, a file under 10 bytes would give a step of 0, and the loop
					// would never advance.
					if (seek == 0)
					{
						seek = 1;
					}
					for (long pos=0; pos<fsize; pos+=seek)
					{
						fs1.Position = pos;
						fs2.Position = pos;
						part = fs1.ReadByte();
						part1 = fs2.ReadByte();
						if (part != part1)
						{
							st.StatusPrint(2, RM.l.GetString("SB_SM_DIFF_CONT") + pos.ToString() + ")：" + file1 + ", " + file2);
							ret = false;
							break;
						}
					}
				}
			}
			catch
			{
				st.StatusPrint(2, RM.l.GetString("SB_SM_RD_FAIL") + file1 + ", " + file2);
				ret = false;
			}
			finally
			{
				if (fs1 != null)
				{
					fs1.Close();
				}

				if (fs2 != null)
				{
					fs2.Close();
				}
			}

			return ret;
		}


		/// <summary>
		/// Only the top call, where folder1 equals fdr1, puts folder1 itself into the list so that
		/// its own files get compared. Deeper calls have their files compared as subfolder entries
		/// in the parent's loop, and they only recurse further.
		/// </summary>
		private int compFolder(string folder1, string folder2)
		{
			try
			{
				//下位フォルダを処理する
				string[] folders = System.IO.Directory.GetDirectories(folder1);

				string[] folders1;
				if (fdr1 == folder1)
				{
					folders1 = new String[folders.Length + 1];
					folders1[0] = folder1;
					for (int i=0; i<folders.Length; i++) 
					{
						folders1[i+1] = folders[i];
					}
				}
				else
				{
					folders1 = folders;
				}

				foreach(string sub in folders1)
				{
					string[] files;
					files = Directory.GetFiles(sub, "*.*");
					foreach(string file1 in files)
					{
						//同名の2に対して比較する。
						string file2 = file1.Substring(fdr1.Length);
						// The part of file1 after the fdr1 prefix is appended to folder2. For
						// example, fdr1 "C:\x" and file1 "C:\x\a\b.avi" give folder2 + "\a\b.avi".
						// folder2 is passed unchanged to every recursive call, so it stays the
						// root.
						file2 = folder2 + file2;
						if (!File.Exists(file2))
						{
							this.st.StatusPrint(2, RM.l.GetString("SB_SM_NOT_EXIST") + file1 + ", " + file2);
						}
						else
						{
							// The result is ignored because compFile reports mismatches itself.
							compFile(file1, file2);
						}
					}

					if (sub != folder1)
					{
						compFolder(sub, folder2);
					}
				}
				
			}
			catch(Exception e)
			{
				// An error ends only this folder's pass; the parent's loop goes on with its other
				// subfolders.
				this.st.StatusPrint(2, RM.l.GetString("SB_SM_RD_FAIL") + folder1 + ", " + e.Message);
			}

			return 0;
		}

		/// <summary>
		/// Relies on fdr1 and fdr2 set by the two-folder constructor.
		/// </summary>
		public int DoCompare()
		{
			this.st.StatusPrint(0, RM.l.GetString("SB_SM_COMP_START"));
			compFolder(fdr1, fdr2);
			this.st.StatusPrint(0, RM.l.GetString("SB_SM_COMP_END"));

			return 0;
		}
	}
}
