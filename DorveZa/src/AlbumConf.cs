/*
 * Persists an album's title as XML through XmlSerializer. WriteXml serializes an instance to a
 * path and ReadXml deserializes one back; on any failure each shows an error message box with the
 * exception text and reports the failure through its return value.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace DorveZa
{
	/// <summary>
	/// AlbumConf
	/// </summary>
	public class AlbumConf
	{
		/// <summary>
		/// Public field, so XmlSerializer reads and writes it as an element; a fresh instance holds
		/// an empty title.
		/// </summary>
		public string title = "";

		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to create instances in ReadXml.
		/// </summary>
		public AlbumConf()
		{
		}

		public static bool WriteXml(string xmlPath, AlbumConf ac)
		{
			StreamWriter sw = null;
			try
			{ 
				XmlSerializer s = new XmlSerializer(typeof(AlbumConf));
				sw = new StreamWriter(xmlPath);
				s.Serialize(sw, ac);
				sw.Close();
				return true;
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show("設定ファイルの書き込みが出来ませんでした。:" + e.ToString(),null,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
				if (sw != null)
				{
					sw.Close();
				}
				// The writer is closed first so the file can be deleted, and no partly written XML
				// is left at xmlPath.
				File.Delete(xmlPath);
				return false;
			}
		}

		public static AlbumConf ReadXml(string xmlPath)
		{
			FileStream fs = null;
			AlbumConf ac = new AlbumConf();
			try
			{
				XmlSerializer s = new XmlSerializer(typeof(AlbumConf));
				fs = new FileStream(xmlPath, FileMode.Open, FileAccess.Read);
				
				ac = (AlbumConf)s.Deserialize(fs);
				fs.Close();
				return ac;

			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show("設定ファイルの読み込みが出来ません。:" + e.ToString(),null,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
				if (fs != null)
				{
					fs.Close();
				}
				// Returns null, not a default instance, to signal a failed read.
				return null;
			}
		}
	}
}
