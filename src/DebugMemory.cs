/*
 * Writes the runtime memory size of every loaded texture, material, mesh and animation clip to
 * memory.txt under the persistent data path, with a total for each type.
 */
using System;
using System.IO;
using UnityEngine;

public class DebugMemory : MonoBehaviour
{
	private const string OutputFile = "memory.txt";
	
	public void PrintMemory()
	{
		// StartLogging must run first, because PrintMemoryForType writes through Writer, which
		// EndLogging closes and clears.
		StartLogging();

		PrintMemoryForType<Texture>("Texture");
		PrintMemoryForType<Material>("Material");
		PrintMemoryForType<Mesh>("Mesh");
		PrintMemoryForType<AnimationClip>("AnimationClip");

		EndLogging();
	}
	
	/// <summary>
	/// Writes each loaded object of the type with its size in bytes, then the type's total.
	/// </summary>
	private void PrintMemoryForType<T>(string name) where T: UnityEngine.Object
	{
		int total = 0;
		foreach (var obj in Resources.FindObjectsOfTypeAll<T>())
		{
			int size = Profiler.GetRuntimeMemorySize(obj);
			total += size;
			Writer.WriteLine("{0} {1}: {2}", name, obj.name, size);
		}
		Writer.WriteLine("{0} total: {1}", name, total);
	}
	
	/// <summary>
	/// Set only between StartLogging and EndLogging, and null otherwise.
	/// </summary>
	private StreamWriter Writer { get; set; }

	private void StartLogging()
	{
		Writer = new StreamWriter(Path.Combine(Application.persistentDataPath, OutputFile));
	}
	
	private void EndLogging()
	{
		Writer.Close();
		Writer = null;
	}
	
	private void Log(string log)
	{
		Debug.Log(log);
	}
}
