/*
 * Sends an email container to a remote mail web service as a SOAP request. SendMail serializes the
 * container to JSON, escapes it for XML and wraps it in a content element; a coroutine then builds
 * the envelope, posts it with basic authentication and logs the response text and any error. The
 * outcome is only logged, never passed back to the caller.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;
using System.Net;
using System.Security;
using System.Security.Cryptography;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;


using Pathfinding.Serialization.JsonFx;
using System.Text;

public class SoapSendMail : MonoBehaviour {
	
	private const string Service = "SendMessage";
	private const string ServiceNS = "http://www.mailservice.example/services/";
	private string SoapUrl = "https://edit.mailservice.example/services/questforoilservice.asmx";
	
	public void SendMail(EmailContainer mail) {
		// Escaping keeps characters such as < and & inside the JSON from breaking the envelope's
		// XML.
		string content = "<content>" + SecurityElement.Escape(JsonWriter.Serialize(mail)) + "</content>";
		StartCoroutine(DoSendMail(content));
	}
	
	private IEnumerator DoSendMail(string soapContent) {
		
		WWW www = StartRequest(CreateRequestEnvelope(soapContent));
		// Yielding a WWW resumes once the request finishes, whether it succeeded or not.
		yield return www;	
		
		if(www.text != null) {
			Debug.Log(www.text);
		}
		
		if(www.error != null) {
			Debug.Log(www.error);
		}
	}
	
	private WWW StartRequest(String envelope) {
		byte[] bytes  = System.Text.Encoding.UTF8.GetBytes(envelope);
				
		Dictionary<string, string> header = new Dictionary<string, string>();
		header.Add("Authorization", "Basic " + Convert.ToBase64String(System.Text.ASCIIEncoding.ASCII.GetBytes("<USERNAME>:<PASSWORD>")));
		header.Add("Content-Type", "text/xml; charset=utf-8");
		header.Add("SOAPAction", "\"http://www.mailservice.example/services/SendMessage\"");
		
		if(RequestParameters.HasKey("domain")) {
			// When the request parameters carry a domain, the endpoint is rebuilt on that host
			// over plain HTTP, and the field keeps the new value for later sends.
			SoapUrl = "http://" + RequestParameters.GetHostname() + "/services/questforoilservice.asmx";
		}
		
		WWW www = new WWW(SoapUrl, bytes, header);
        
        return www;
	}
	
	
	private String CreateRequestEnvelope(String parameters)
	{
		String Envelope = "<?xml version=" + '"' + "1.0" + '"' + " encoding=" + '"' + "utf-8" + '"' + "?>\r\n"
        + "<soap:Envelope xmlns:soap=" + '"' + "http://schemas.xmlsoap.org/soap/envelope/\" xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' xmlns:xsd='http://www.w3.org/2001/XMLSchema'>\r\n"
        + "<soap:Body>\r\n"
        + "<SendMessage xmlns='http://www.mailservice.example/services/'>\r\n"
        + parameters
        + "</SendMessage>\r\n"
        + "</soap:Body>\r\n"
        + "</soap:Envelope>\r\n";

		return Envelope;
	}
	
}
