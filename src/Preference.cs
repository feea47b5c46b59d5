/*
 * Keeps the program's settings under the "Preferences" section of a config file in
 * MainForm.AppPath, through AMS.Profile. Setters write straight through. When a key is absent,
 * each getter stores a default and returns it, so the file fills in as settings are first read.
 */
using System;
using System.IO;
using AMS.Profile;

namespace SuprNovaXP {
	
	public class Preference {
		AMS.Profile.Profile[] confSettings = new AMS.Profile.Profile[2];
		/// <summary>
		/// Every read and write goes through index 1, the config file; index 0 is not used by any
		/// method here.
		/// </summary>
		private AMS.Profile.Profile SelectedProfile { get {return confSettings[1];}}

		public Preference() {
			// The folder is created first because the config file is placed inside it.
			if(!Directory.Exists(MainForm.AppPath)){
				Directory.CreateDirectory(MainForm.AppPath);
			}
			confSettings[1] = new Config(MainForm.AppPath + @"\SuprNovaXP.config");
			confSettings[0] = new AMS.Profile.Registry();
		}
		public void SetBoolPreference(string key,bool tf){
			SelectedProfile.SetValue("Preferences", key, tf);	
		}
		public bool GetBoolPreference(string key,bool def){
			if(SelectedProfile.GetValue("Preferences",key)!= null){
				return Convert.ToBoolean(SelectedProfile.GetValue("Preferences",key));
			}else{
				this.SetBoolPreference(key,def);
				return def;
			}
		}
		public void SetIntPreference(string key,int i){
			SelectedProfile.SetValue("Preferences", key, i);	
		}
		public int GetIntPreference(string key,int def){
			if(SelectedProfile.GetValue("Preferences",key)!= null && SelectedProfile.GetValue("Preferences",key).ToString() != ""){
				try {
					return Convert.ToInt32((string) SelectedProfile.GetValue("Preferences",key));
				} catch (System.FormatException) {
					return 0;
				}
			} else {
				this.SetIntPreference(key,def);
				return def;
			}
		}
		public void SetStringPreference(string key,string value){
			SelectedProfile.SetValue("Preferences", key, value);	
		}
		public string GetStringPreference(string key){
			if(SelectedProfile.GetValue("Preferences",key)!= null){
				return Convert.ToString(SelectedProfile.GetValue("Preferences",key));
			}else{
				this.SetStringPreference(key,"null");
				return null;
			}
		}
	}
}
