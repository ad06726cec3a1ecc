/*
 * Serializable set of string settings for Facebook login requests and page links.
 */
using System;

[Serializable]
public class FacebookJSONConfig {

	public string facebookURL;
	public string client_id;
	public string redirect_uri;
	public string quest_for_oil_page;
	public string scope;
	public string response_type;
	public string challenge_a_friend_link;
	public string quest_for_oil_pageid;
}
