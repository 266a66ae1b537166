// Stand-in for the Unity engine: the Java bridge of Android builds. There is no Java here: every call
// answers the type's default.
namespace UnityEngine
{
	public class AndroidJavaObject : System.IDisposable
	{
		public void Dispose() { }
		public T Call<T>(string methodName, params object[] args) { return default(T); }
		public T Get<T>(string fieldName) { return default(T); }
		public T GetStatic<T>(string fieldName) { return default(T); }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}
}
