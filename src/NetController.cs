using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NetController : MonoBehaviour {
	public delegate void Callback( WWW www );

	private WWW currentRequest;
	private HashSet<WWW> canceledRequests = new HashSet<WWW>();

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
		currentRequest = www;

		yield return www;

		// A cancel while waiting records this request and disposes it, so the callback is
		// skipped and never receives a disposed object.
		if( !canceledRequests.Remove( www ) ) {
			callBackFunc( www );
		}
		if( currentRequest == www ) {
			currentRequest = null;
		}
	}

	public void CancelRequest() {
		if( currentRequest != null ) {
			canceledRequests.Add( currentRequest );
			currentRequest.Dispose();
			currentRequest = null;
		}
	}
}
