/*
 * Each read of nextId increments a static counter, returning 1, 2, 3 and so on.
 */
using UnityEngine;

public class GADBannerIdFactory {

	private static int _nextId = 0;

	public static int nextId {
		get {
		_nextId++;
		return _nextId;
		}
	}
}
