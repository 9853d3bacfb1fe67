/*
 * Lists album titles by scanning subfolders named ALBUM* in the working folder for XML files,
 * reading each title with AlbumConf.ReadXml and keeping "title,path" strings in al.
 * SortAndCreateList splits those into the parallel arrays files, titles and titlesWithFile, so an
 * index into titles picks the same album in SelectAlbum. Update rewrites one album's XML and sorts
 * again.
 */
using System;
using System.Collections;

namespace DorveZa
{
	/// <summary>
	/// FileList の概要の説明です。
	/// </summary>
	public class FileListXXX
	{
		ArrayList al = new ArrayList();
		private string[] files;
		public string[] titles;
		public string[] titlesWithFile;

		public FileListXXX()
		{
		}

		private void SortAndCreateList()
		{
			// Sorting the whole string orders entries by title first.
			al.Sort();
			files = new string[al.Count];
			titles = new string[al.Count];
			titlesWithFile = new string[al.Count];

			Console.WriteLine("================");
			int i = 0;
			foreach(string file in al)
			{
				// For example, "a,b,.\ALBUM1\x.xml" gives the title "a,b" and the file
				// ".\ALBUM1\x.xml".
				int k = file.LastIndexOf(','); // タイトルには','が入り得る
				files[i] = file.Substring(k + 1);
				titles[i] = file.Substring(0, k);
				string path = System.IO.Path.GetDirectoryName(files[i]);
				// Drops the leading ".\" of paths found under ".", so ".\ALBUM1\x.xml" shows as
				// "ALBUM1".
				path = path.Substring(2);
				titlesWithFile[i] = titles[i] + "(" + path + ")";
				Console.WriteLine("fo={0} fl={1}", files[i], titles[i]);
				i++;
			}
		}

		private void Search(string baseDir, string folderSearchPattern, string fileSearchPattern)
		{
			// A fresh list, so entries from an earlier scan are dropped.
			al = new ArrayList();
            
			foreach (string fo in System.IO.Directory.GetDirectories(baseDir, folderSearchPattern)) 
			{
				foreach (string fi in System.IO.Directory.GetFiles(fo, fileSearchPattern))
				{
					Console.WriteLine("fo={0} fl={1}", fo, fi);
					AlbumConf ac = AlbumConf.ReadXml(fi);
					string tf = ac.title + "," + fi;
					al.Add(tf);
				}
			}
		}

		public void SearchAlbum()
		{
			Search(".", "ALBUM*", "*.xml");
			SortAndCreateList();
		}

		public void Update(string xmlFile, string title)
		{
			AlbumConf ac = new AlbumConf();
			ac.title = title;
			AlbumConf.WriteXml(xmlFile, ac);

			string tf = title + "," + xmlFile;
			foreach(string file in al)
			{
				// Only the first match is removed, and the break is needed because changing an
				// ArrayList inside its own foreach throws.
				if (file.EndsWith(xmlFile))
				{
					al.Remove(file);
					break;
				}
			}
			al.Add(tf);
			SortAndCreateList();
		}
	
		public void SelectAlbum(int idx)
		{
			//files[idx]:folder¥ALBUM.xml
			string folder = System.IO.Path.GetDirectoryName(files[idx]);
			// Strips ".\" the same way as SortAndCreateList.
			folder = folder.Substring(2);
			A_MV_ALBUM.albumFolder = folder;
		}
	}
}
