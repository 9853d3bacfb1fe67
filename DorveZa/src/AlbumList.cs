/*
 * Keeps a sorted list of the ALBUM-* folders in the current directory and mirrors it into the
 * public albumFolder array. SearchAlbum rebuilds the list from disk. Update renames a folder and
 * New creates one, and each then sorts the list again. SelectAlbum copies the entry at an index of
 * the sorted array to A_MV_ALBUM.albumFolder.
 */
using System;
using System.Collections;

namespace DorveZa
{
	/// <summary>
	/// AlbumList の概要の説明
	/// </summary>
	public class AlbumList
	{
		/// <summary>
		/// Working list; albumFolder is only a snapshot of it, rebuilt by SortAndCreateList after
		/// every change.
		/// </summary>
		private ArrayList al = new ArrayList();
		public string[] albumFolder;

		public AlbumList()
		{
		}

		/// <summary>
		/// Sorts with the default string comparer, then copies into a new array, so albumFolder
		/// matches al in order and count.
		/// </summary>
		private void SortAndCreateList()
		{
			al.Sort();
			albumFolder = new string[al.Count];

			Console.WriteLine("================");
			int i = 0;
			foreach(string file in al)
			{
				albumFolder[i] = file;
				i++;
			}

		}

		private void Search(string baseDir, string folderSearchPattern)
		{
			al = new ArrayList();
            
			foreach (string fo in System.IO.Directory.GetDirectories(baseDir, folderSearchPattern)) 
			{
				// Substring(2) drops the ".\" prefix that GetDirectories adds for baseDir ".", so
				// ".\ALBUM-01" is stored as "ALBUM-01".
				al.Add(fo.Substring(2));
			}
		}

		public void SearchAlbum()
		{
			Search(".", "ALBUM-*");
			SortAndCreateList();
		}

		public bool Update(string oldFolder, string newFolder)
		{
			//ファイル名のフォルダのみ物理的に移動、リストの更新

			try
			{
				bool hit = false;
				foreach(string file in al)
				{
					if (file == oldFolder)
					{
						// Only a folder already in the list is moved. The break leaves the foreach
						// before enumeration continues over the modified list.
						System.IO.Directory.Move(oldFolder, newFolder);
						al.Remove(oldFolder);
						al.Add(newFolder);
						hit = true;
						break;
					}
				}

				SortAndCreateList();
				return hit;
			}
			catch
			{
				// An IO failure returns false and shows no message.
				return false;
			}
		}

		public bool New(string newFolder)
		{
			//タイトルのフォルダ生成、フォルダ名、リストの更新
			try
			{
				System.IO.Directory.CreateDirectory(newFolder);
				al.Add(newFolder);
				SortAndCreateList();
				return true;
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show((RM.l.GetString("SB_SM_CANT_CREATE") + e.ToString()), null, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
				return false;
			}
		}
		
		public void SelectAlbum(int idx)
		{
			// idx indexes the sorted array, so it must come from the current ordering.
			A_MV_ALBUM.albumFolder = albumFolder[idx];
		}
	}
}
