using UnityEngine;
using System.Collections;

public class NetController : MonoBehaviour {
	public delegate void Callback( WWW www );

	private bool hasCanceled;
	private WWW currentRequest;

	private static NetController instance = null;

	void Awake() {
		// Keeps the first instance alive across scene loads; later copies destroy themselves.
		if( instance == null ) {
			instance = this;
			DontDestroyOnLoad( gameObject );
		} else {
			Destroy( gameObject );
		}
	}

	public static NetController GetInstance() {
		return instance;
	}

	public IEnumerator Call( WWW www, Callback callBackFunc ) {
		hasCanceled = false;
		currentRequest = www;

		yield return www;

		// A cancel while waiting sets this flag and disposes the request, so the callback is
		// skipped and never receives a disposed object.
		if( !hasCanceled ) {
			callBackFunc( www );
		}
		currentRequest = null;
	}

	public void CancelRequest() {
		if( currentRequest != null ) {
			hasCanceled = true;
			currentRequest.Dispose();
			currentRequest = null;
		}
	}
}
