/*
 * Emails the text typed into the input field with SmtpClient, using the subject "Feedback" and
 * sending from FromMail to ToMail, then clears the field. Back only clears the field.
 */
using System.Net;
using System.Net.Mail;
using UnityEngine;

public class FeedBackWindow : MonoBehaviour
{

    public HUDButton SendBtn;
    public HUDButton BackBtn;
    public UIInput InputText;
    public string FromMail;
    public string ToMail;
    public string MailPassword;

    // Use this for initialization
    void Start()
    {
        SendBtn.OnButtonUp += () => {
            // SmtpClient.Send blocks until it finishes; if it throws, ClearInput on the next line
            // is skipped and the typed text stays.
            SendFeedback(InputText.text);
            ClearInput();
        };
        
        BackBtn.OnButtonUp += () => {
            ClearInput();
        };
    }

    // The mail server and its port come from the program's mail settings (system.net/mailSettings).
    void SendFeedback(string text)
    {
        SmtpClient client = new SmtpClient();
        // Logs in to the mail server with FromMail as the user name.
        client.Credentials = new NetworkCredential(FromMail, MailPassword);
        client.Send(new MailMessage(FromMail, ToMail, "Feedback", text));
    }

    void ClearInput()
    {
        InputText.text = string.Empty;
    }
}
