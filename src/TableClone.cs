/*
 * Copies every row of the Parse class OriginTableName into new objects of class
 * DestinationTableName when the component starts. A coroutine runs the query and each save,
 * polling the task every frame until it completes, so rows are saved one after another. A failed
 * save logs its details and stops, leaving rows already copied in place.
 */
using System;
using Parse;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

public class TableClone : MonoBehaviour
{
	public string OriginTableName;

	public string DestinationTableName;

	void Start()
	{
		StartCoroutine(InitCoroutine());
	}

	#region Private methods

	public IEnumerator InitCoroutine()
	{
		var tableQuery = ParseObject.GetQuery(OriginTableName);
		Task<IEnumerable<ParseObject>> currentTask;

		// Only starting the query sits in the try, because C# forbids yield return inside a try
		// block that has a catch clause.
		try
		{
			currentTask = tableQuery.FindAsync();
			if (currentTask == null) 
			{
				Debug.LogError("The query task is null. This musn't be happening.");
				yield break;
			}
		}
		catch (Exception ex) 
		{
			Debug.LogException (ex);
			yield break;
		}
		
		while (!currentTask.IsCompleted)
		{
			yield return null;
		}
		
		if (currentTask.Exception == null && !currentTask.IsCanceled && !currentTask.IsFaulted) 
		{ 
			IEnumerable<ParseObject> originRows = GetTaskResult(currentTask);
			Debug.Log("Starting cloning");
			foreach (ParseObject originRow in originRows)
			{
				ParseObject destinationRow = new ParseObject(DestinationTableName);
				// Each copy is a new object with the same keys and values, so running this again
				// adds duplicate rows.
				foreach (var key in originRow.Keys)
				{
					destinationRow[key] = originRow[key];
				}

				var task = destinationRow.SaveAsync();

				while (!task.IsCompleted)
				{
					yield return null;
				}

				// Stopping at the first failed save leaves the remaining origin rows uncopied.
				if (task.Exception != null || task.IsCanceled || task.IsFaulted) 
				{
					if (task.Exception != null)
					{
						Debug.LogError(task.Exception.ToString());
					}
					if (task.IsCanceled)
					{
						Debug.LogError("Current task is canceled...");
					}
					if (task.IsFaulted)
					{
						Debug.LogError("Current task is faulted...");
					}
					yield break;
				}

				Debug.Log("Row async saving in " + DestinationTableName);
			}
			Debug.Log("Ended cloning");
		}
		else
		{
			Debug.LogError(currentTask.Exception);
		}
	
	}

	/// <summary>
	/// Reading Result rethrows the task's exception; it is logged and null is returned instead.
	/// </summary>
	private IEnumerable<ParseObject> GetTaskResult(Task<IEnumerable<ParseObject>> task)
	{
		IEnumerable<ParseObject> result = null;
		try 
		{
			result = task.Result;	
		}
		catch (Exception ex) 
		{
			Debug.LogException (ex);	
		}


		return result;
	}

	#endregion
}
