/*
 * Loads and saves a small settings object as an XML file in the machine-wide application data
 * folder, and checks a key string against a fixed digit pattern. ReadSetting and WriteSetting are
 * independent static calls that share only the path that getSettingPath builds. Each falls back
 * quietly on failure: reading yields a default instance, and a failed write is ignored.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace DorveZa
{
	public class Lcs
	{
		/// <summary>
		/// The path is rebuilt on every call, so every read and write targets the same file under
		/// CommonApplicationData.
		/// </summary>
		private static string getSettingPath()
		{
			string appData = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
			appData += @"\tsfav.xml";
			return appData;

		}

		public static bool isGoodFavorKey(string key)
		{
			try
			{
				if (key == null) return false;
				// The key must be exactly 8 characters, split into four two-character pieces, and
				// each piece must parse to its fixed number; "18365471" passes. A non-numeric
				// piece makes Convert.ToInt32 throw, and the catch turns that into false.
				if (key.Length != 8) return false;
				int asci1 = System.Convert.ToInt32(key.Substring(0, 2));
				if (asci1 != 18) return false;
				asci1 = System.Convert.ToInt32(key.Substring(2, 2));
				if (asci1 != 36) return false;
				asci1 = System.Convert.ToInt32(key.Substring(4, 2));
				if (asci1 != 54) return false;
				asci1 = System.Convert.ToInt32(key.Substring(6, 2));
				if (asci1 != 71) return false;
			}
			catch
			{
				return false;
			}
			return true;
		}

		public static Lcs ReadSetting()
		{
			FileStream fs = null;
			// The default instance, with lcs "" and num 2, is returned whenever the file is
			// missing or cannot be deserialized.
			Lcs obj = new Lcs();
			try
			{
				// objItemをxmlからLoad
				XmlSerializer xs1 = new XmlSerializer(typeof(Lcs));
				fs = new FileStream(getSettingPath(), System.IO.FileMode.Open, System.IO.FileAccess.Read);
				obj = (Lcs)xs1.Deserialize(fs);
				fs.Close();

				return obj;

			}
			catch (Exception ex)
			{
				return obj;
			}
		}

		public static void WriteSetting(Lcs lcs)
		{


			StreamWriter sw = null;
			try
			{
				if (File.Exists(getSettingPath()))
				{
					FileInfo fi= new FileInfo(getSettingPath());
					// Windows refuses to open an existing hidden file for overwrite, so the Hidden
					// flag is cleared before the StreamWriter recreates the file. It is set again
					// after the write.
					fi.Attributes &= ~(FileAttributes.Hidden);
				}

				// objItemをシリアライズ
				XmlSerializer xs1 = new XmlSerializer(typeof(Lcs));
				sw = new StreamWriter(getSettingPath());
				xs1.Serialize(sw, lcs);
				sw.Close();
				if (File.Exists(getSettingPath()))
				{
					FileInfo fi= new FileInfo(getSettingPath());
					fi.Attributes |= FileAttributes.Hidden;
				}

			}
			catch (Exception ex)
			{
			}

		}

		/// <summary>
		/// XmlSerializer writes these public fields as elements; their initial values are the
		/// defaults used when no file exists.
		/// </summary>
		public string lcs = "";
		public int num = 2;
	}
}
