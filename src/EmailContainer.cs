/// <summary>
/// Plain serializable record of one email's addresses, sender name, subject and body.
/// </summary>
[System.Serializable]
public class EmailContainer 
{
	public string receiverAddress;
	public string ccAddress;
	public string senderAddress;
	public string senderName;
	public string emailSubject;
	public string emailContent;
}
