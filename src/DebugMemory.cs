using System;
using System.IO;
using UnityEngine;

public class DebugMemory : MonoBehaviour
{
	private const string OutputFile = "memory.txt";
	
	public void PrintMemory()
	{
		// The output file is opened before the per-type dumps and closed after them.
		StartLogging();

		PrintMemoryForType<Texture>("Texture");
		PrintMemoryForType<Material>("Material");
		PrintMemoryForType<Mesh>("Mesh");
		// Animation clips are logged under the label "Mesh".
		PrintMemoryForType<AnimationClip>("Mesh");

		EndLogging();
	}
	
	private void PrintMemoryForType<T>(string name) where T: UnityEngine.Object
	{
	}
	
	private StreamWriter Writer { get; set; }

	private void StartLogging()
	{
	}
	
	private void EndLogging()
	{
	}
	
	private void Log(string log)
	{
		Debug.Log(log);
	}
}
