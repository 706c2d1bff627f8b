/*
 * Loads updater settings from Config.ini in the assembly's folder, filling public fields from
 * fixed line positions; a missing file or any read error leaves enabled false.
 */
using System;
using System.IO;
using System.Reflection;

namespace TUpdater
{
	class Configuration
	{

		public string urlServer;
		public string startFile;
		public string appliToLaunch;
		public bool enabled;
		public string title;
		public string AppPath;
		private string ConfigFilePath;

		public Configuration ()
		{
			// Drops the first six characters of the directory path built from the assembly's
			// CodeBase.
			AppPath = Path.GetDirectoryName (Assembly.GetExecutingAssembly ().GetName ().CodeBase).Substring (6);
			ConfigFilePath = AppPath + "\\Config.ini";
			if(File.Exists(ConfigFilePath))
				loadConfigIni ();
			else
			{
				enabled = false;
			}
		}
		
		public void loadConfigIni()
		{
			try
			{
				
				using StreamReader lReader = new StreamReader(ConfigFilePath);
				Console.WriteLine("Overture du fichier : " + ConfigFilePath);
				
				string lLine=lReader.ReadLine();
				// Each value starts two characters after the first '=', so "key = abc" gives
				// "abc".
				this.urlServer = lLine.Substring(lLine.IndexOf('=') + 2);
				Console.WriteLine(urlServer);
				lLine=lReader.ReadLine();
				this.startFile = lLine.Substring(lLine.IndexOf('=') + 2);
				Console.WriteLine(startFile);
				lLine=lReader.ReadLine();
				this.appliToLaunch = lLine.Substring(lLine.IndexOf('=') + 2);
				Console.WriteLine(appliToLaunch);
				lLine=lReader.ReadLine();
				// The fourth line is read and skipped.
				lLine = lReader.ReadLine();
				this.enabled = lLine.Substring(lLine.IndexOf('=') + 2).ToUpper() == "O";
				Console.WriteLine(enabled);
				lLine= lReader.ReadLine();
				this.title = lLine.Substring(lLine.IndexOf('=') + 2);
				Console.WriteLine(title);
				lReader.Close();
			}
			catch(Exception )
			{
				// A short file yields a null line and lands here; fields already read keep their
				// values.
				enabled = false;
			}
		}
	}
}
