/*
 * Calls MethodName on Target via SendMessage, passing Sender, only in play mode and when Target
 * exists; a missing method is ignored.
 */
using UnityEngine;

namespace I2.Loc
{
	[System.Serializable]
	public class EventCallback
	{
		public MonoBehaviour	Target;
		public string			MethodName = string.Empty;

		public void Execute( Object Sender = null )
		{
			if (Target && Application.isPlaying) 
				Target.SendMessage( MethodName, Sender, SendMessageOptions.DontRequireReceiver );
		}
	}
}
