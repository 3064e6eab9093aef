/*
 * Pairs a web request with an error message; the constructor starts both as null.
 */
using UnityEngine;
using System.Net;
using Ionic.Zip;


public class RequestState{
	public WebRequest webRequest;
	public string errorMessage;
	public RequestState(){
		this.webRequest = null;
		this.errorMessage = null;
	}
}
