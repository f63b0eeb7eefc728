/*
 * Lets .NET serialization handle Texture2D by storing it as encoded image bytes under the type's
 * full name, then rebuilding a new texture from those bytes. Names ending in ".jpg" are encoded as
 * JPEG at quality 100; any other name is encoded as PNG.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

public class Texture2DSerializationSurrogate : ISerializationSurrogate
{
	#region ISerializationSurrogate Methods

	public void GetObjectData(System.Object obj, SerializationInfo info, StreamingContext context)
	{
		Texture2D texture = (Texture2D)obj;
		
		if (texture.name.EndsWith(".jpg"))
		{
			info.AddValue(info.FullTypeName, texture.EncodeToJPG(100));
		}
		else if (texture.name.EndsWith(".png"))
		{
			info.AddValue(info.FullTypeName, texture.EncodeToPNG());
		}    
		else
		{
			info.AddValue(info.FullTypeName, texture.EncodeToPNG());
		}
	}

	public System.Object SetObjectData(System.Object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
	{
		// LoadImage replaces the initial 2x2 size with the decoded image's dimensions.
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage((byte[])info.GetValue(info.FullTypeName, typeof(byte[])));

		return texture;
	}

#endregion
}
