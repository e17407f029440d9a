/*
 * Keeps one object of type T tied to a file path, reading it from JSON with Load and saving it
 * with Write. Both methods log failures instead of throwing. Load leaves the current object in
 * place when the file is missing or reading fails. A null deserialization result is replaced with
 * a new T on the next read of data. Reset swaps in a fresh default instance.
 */
using System;
using System.IO;
using LitJson;
using Alsanor.Foundation.Json;
using Alsanor.Hex4;

namespace Alsanor.Utils
{
	public class PersistentData<T> where T : class, new()
	{
		
		private T _data;
		private string _path;	
		
		public PersistentData (string path){
			_path = path;
			_data = new T();
		}

		public PersistentData (string path, T data){
			_path = path;
			_data = data;
		}

		public T data {
			get { 
				if (_data == null) {
					Reset ();
					
					Log.Error ("get persistent data null " + _path, string.Empty);
				}
				return _data;
			}
		}
		
		public void Load ()
		{
			if (!System.IO.File.Exists (_path)) {
				return;
			}			
			try {
				var fileData = System.IO.File.ReadAllText (_path);
				_data = JSON.Deserialize<T> (fileData);
				if (_data == null) {
					
					Log.Error ("JSON.Deserialize persistent data null " + _path, string.Empty);
				}
			} catch (Exception ex) {
				
				Log.Error ("Failed to load persistent data path " + _path, ex.Message);
			}
		}
		
		public void Write ()
		{
			try {
				var data = JSON.Serialize (_data,false,1,' ');
				File.SafeWriteAllText (_path, data,".tmp");
			} catch (Exception ex) {
				
			    Log.Error ("Failed to save persistent data path " + _path, ex.Message);
			}
		}
		
		public void Reset ()
		{
			_data = new T ();
		}
	}

}
