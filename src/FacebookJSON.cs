/*
 * Serializable profile fields, all strings, including age_min and age_max.
 */
using System;

[Serializable]
public class FacebookJSON
{
	public string id;
	public string email;
	public string first_name;
	public string last_name;
	public string gender;
	public string locale;
	public string age_min;
	public string age_max;			
}
