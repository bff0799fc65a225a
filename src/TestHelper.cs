/*
 * A debug helper. Pressing S writes a fixed string with a BinaryWriter to savedata.sav under the
 * persistent data path. Pressing L reads the string back and prints it, if the file exists.
 */
using System.IO;
using UnityEngine;

public class TestHelper : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {

		if (Input.GetKeyDown (KeyCode.S)) {
			Save();
		}
		else if (Input.GetKeyDown (KeyCode.L)) {
			Load();
		}
	}

	private void Save()
	{
		string test_string = "Hello Casey";

		FileStream stream = File.Create (Application.persistentDataPath + "/savedata.sav");
		BinaryWriter writer = new BinaryWriter (stream);

		writer.Write (test_string);
		writer.Close ();

	}

	private void Load()
	{
		if (File.Exists(Application.persistentDataPath + "/savedata.sav")){
			
			FileStream stream = File.Open (Application.persistentDataPath + "/savedata.sav", FileMode.Open);
			BinaryReader reader = new BinaryReader (stream);

			// ReadString expects the length prefix that BinaryWriter.Write(string) writes, so the
			// file must come from Save.
			string test_string = reader.ReadString ();
			reader.Close ();
			print (test_string);
		}
	}
}
