using System;
using UnityEngine;

using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

/// <summary>
/// Serialization helper.
/// Provides interface for serializing data up to class instances into byte[].
/// Used for serialization of Unity objects such as Vector3.
/// Can be extended to provide better serialization of some other instances.
/// Can be extended to provide binary serialization to external media.
/// </summary>
public static class SerializationHelper
{
    /// <summary>
    /// Serializable Vector2 (UnityEngine.Vector2)
    /// for converting to and from serializable object.
    /// </summary>
    [System.Serializable]
    class Vector2Serializable : ISerializeObjectWraper<Vector2>
    {
        /// <summary>
        /// BinaryFormatter stores fields by name together with the nested type name, so renaming
        /// either stops older bytes from deserializing.
        /// </summary>
        float x;
        float y;

        public Vector2Serializable(Vector2 originalObject)
        {
            WrapObject(originalObject);
        }

        public void WrapObject(Vector2 originalObject)
        {
            this.x = originalObject.x;
            this.y = originalObject.y;
        }

        public Vector2 UnwrapObject()
        {
            return new Vector2(x, y);
        }
    }

    /// <summary>
    /// Serializable Vector3 (UnityEngine.Vector3)
    /// for converting to and from serializable object.
    /// </summary>
    [System.Serializable]
    class Vector3Serializable : ISerializeObjectWraper<Vector3>
    {
        float x;
        float y;
        float z;

        public Vector3Serializable(Vector3 originalObject)
        {
            WrapObject(originalObject);
        }

        public void WrapObject(Vector3 originalObject)
        {
            this.x = originalObject.x;
            this.y = originalObject.y;
            this.z = originalObject.z;
        }

        public Vector3 UnwrapObject()
        {
            return new Vector3(x, y, z);
        }
    }

    /// <summary>
    /// Serializable Vector4 (UnityEngine.Vector4)
    /// for converting to and from serializable object.
    /// </summary>
    [System.Serializable]
    class Vector4Serializable : ISerializeObjectWraper<Vector4>
    {
        /// <summary>
        /// Field order does not matter to the formatter. UnwrapObject passes x, y, z, w because
        /// Vector4's constructor takes w last.
        /// </summary>
        float w;
        float x;
        float y;
        float z;

        public Vector4Serializable(Vector4 originalObject)
        {
            WrapObject(originalObject);
        }

        public void WrapObject(Vector4 originalObject)
        {
            this.w = originalObject.w;
            this.x = originalObject.x;
            this.y = originalObject.y;
            this.z = originalObject.z;
        }

        public Vector4 UnwrapObject()
        {
            return new Vector4(x, y, z, w);
        }
    }

    /// <summary>
    /// Serializable Quaternion (UnityEngine.Quaternion)
    /// for converting to and from serializable object.
    /// </summary>
    [System.Serializable]
    class QuaternionSerializable : ISerializeObjectWraper<Quaternion>
    {
        float w;
        float x;
        float y;
        float z;

        public QuaternionSerializable(Quaternion originalObject)
        {
            WrapObject(originalObject);
        }

        public void WrapObject(Quaternion originalObject)
        {
            this.w = originalObject.w;
            this.x = originalObject.x;
            this.y = originalObject.y;
            this.z = originalObject.z;
        }

        public Quaternion UnwrapObject()
        {
            // Quaternion's constructor takes w last, not first.
            return new Quaternion(x, y, z, w);
        }
    }

    /// <summary>
    /// Serializes the given object using binary formatter.
    /// </summary>
    /// <returns>Serialized obcject as bytes.</returns>
    /// <param name="obj">Object for serialization.</param>
    public static byte[] Serialize(object obj)
    {
        // A null obj throws here.
        Type objType = obj.GetType();

        // Only a top-level Vector2/3/4 or Quaternion is swapped for a wrapper. A Vector3[] or a
        // class holding Vector3 fields passes through unchanged, and BinaryFormatter needs every
        // type in it to be [Serializable].
        if (objType == typeof(Vector2))
        {
            obj = new Vector2Serializable((Vector2)obj);
        }
        else if (objType == typeof(Vector3))
        {
            obj = new Vector3Serializable((Vector3)obj);
        }
        else if (objType == typeof(Vector4))
        {
            obj = new Vector4Serializable((Vector4)obj);
        }
        else if (objType == typeof(Quaternion))
        {
            obj = new QuaternionSerializable((Quaternion)obj);
        }

        BinaryFormatter binFormatter = new BinaryFormatter();

        using (MemoryStream fileStream = new MemoryStream())    {
            binFormatter.Serialize(fileStream, obj);

            // ToArray copies the whole buffer whatever the stream position, so returning inside
            // the using is fine.
            return fileStream.ToArray();
        }
    } // End of function

    /// <summary>
    /// Deserializes the istance of object
    /// stored in byte[] provided as parameter.
    /// </summary>
    /// <returns>Deserialized instance from byte[] parameter.</returns>
    /// <param name="serializedData">byte[] with udnerlying serialized data.</param>
    public static object Deserialize(byte[] serializedData)
    {
        // Null and empty input both give null. Serialize always writes at least a header, so a
        // null result means there was no data.
        if (serializedData == null)         {
            return null;
        }
        if (serializedData.Length <= 0)        {
            return null;
        }

        BinaryFormatter binFormatter = new BinaryFormatter();

		using (MemoryStream fileStream = new MemoryStream(serializedData))        {
			object deserialized = binFormatter.Deserialize(fileStream);
			Type objType = deserialized.GetType();

			// Wrappers are turned back into boxed Unity structs, so callers cast to Vector3 and so
			// on and never see the private wrapper types.
			if (objType == typeof(Vector2Serializable)) {
				return ((Vector2Serializable)deserialized).UnwrapObject();
			} else if (objType == typeof(Vector3Serializable)) {
				return ((Vector3Serializable)deserialized).UnwrapObject();
			} else if (objType == typeof(Vector4Serializable)) {
				return ((Vector4Serializable)deserialized).UnwrapObject();
			} else if (objType == typeof(QuaternionSerializable)) {
				return ((QuaternionSerializable)deserialized).UnwrapObject();
			}
			// Any other type is returned exactly as the formatter produced it.
			return deserialized;
		}
	} // End of function

    /// <summary>
    /// The interface describes unified approach for encapsulating
    /// particular object into serializable object.
    /// Implementation is used for serialization of Unity objects.
    /// </summary>
    /// <typeparam name="T">Type of object which is wraped.</typeparam>
    private interface ISerializeObjectWraper<T>
    {
        /// <summary>
        /// Wraps the original object to serializable object.
        /// </summary>
        /// <param name="originalObject">Original object.</param>
        void WrapObject(T originalObject);

        /// <summary>
        /// Unwraps the serializable object to its original form.
        /// </summary>
        /// <returns>Original representation of the object.</returns>
        T UnwrapObject();
    }
}
