/*
 * Sends mail over SMTP from a settings object and checks address text. EmailDetails collects the
 * recipients, attachment paths, sender, subject, body, priority and format. Either SendEmail
 * overload copies these into a MailMessage, sends it on an SmtpClient for the configured host, and
 * reports success as a bool instead of throwing. The two overloads differ only in a ten-minute
 * send timeout and in handing back the exception message. GetCSVFromMultilineTextBox relies on
 * IsValidEmailAddress to drop lines that fail its pattern before it joins the rest.
 */
using System;
using System.Collections;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace Apex.ANS.AnsClient.Businesslayer
{
    public class EmailUtilities
    {
        /// <summary>
        /// Holds one outgoing message. Nothing is validated here, so a bad address or a missing
        /// attachment file only fails later, inside SendEmail.
        /// </summary>
        public class EmailDetails
        {
            /// <summary>
            /// These are untyped lists. The array getters cast each item back to string, so only
            /// strings may be added.
            /// </summary>
            private ArrayList _recipients = new ArrayList();
            private ArrayList _attachments = new ArrayList();
            private string _sMTPAddress;
            private string _fromAddress;
            private string _subject;
            private string _body;


            /// <summary>
            /// When left unset, this holds the enum's zero value, MailPriority.Normal.
            /// </summary>
            private MailPriority _priority;
            private MailTypes _mailType = MailTypes.Text;

            public string SMTPAddress
            {
                get
                {
                    // An empty value is replaced by the built-in host and stored, so later reads
                    // return the stored host without checking again.
                    if (string.IsNullOrEmpty(_sMTPAddress))
                        _sMTPAddress = "smtp.relay-mail.example";
                    return _sMTPAddress;
                }
                set { _sMTPAddress = value; }
            }

            public string FromAddress
            {
                get
                {
                    // This is the same lazy default as SMTPAddress. The value is used for both
                    // From and Sender.
                    if (string.IsNullOrEmpty(_fromAddress))
                        _fromAddress = "dont-reply@relay-mail.example";
                    return _fromAddress;
                }
                set { _fromAddress = value; }
            }

            public string Subject
            {
                get { return _subject; }
                set { _subject = value; }
            }

            public string Body
            {
                get { return _body; }
                set { _body = value; }
            }

            public MailPriority Priority
            {
                get { return _priority; }
                set { _priority = value; }
            }

            public MailTypes MailType
            {
                get { return _mailType; }
                set { _mailType = value; }
            }

            /// <summary>
            /// The getter returns a fresh copy, so editing the returned array does not change the
            /// list.
            /// </summary>
            public string[] Recipients
            {
                get
                {
                    var array = new string[_recipients.Count];
                    for (var i = 0; i < _recipients.Count; i++)
                        array[i] = (string) _recipients[i];
                    return array;
                }
                // Assigning appends to the existing recipients rather than replacing them. Each
                // element is split on ';' by AddRecipient.
                set
                {
                    foreach (var s in value)
                        AddRecipient(s);
                }
            }

            public string[] Attachments
            {
                get
                {
                    var array = new string[_attachments.Count];
                    for (var i = 0; i < _attachments.Count; i++)
                        array[i] = (string) _attachments[i];
                    return array;
                }
            }


            /// <summary>
            /// A string such as "a;b;" adds two entries. Empty pieces between or after semicolons
            /// are dropped, but spaces around addresses are kept.
            /// </summary>
            public void AddRecipient(string address)
            {
                foreach (var s in address.Split(new [] {';' }, StringSplitOptions.RemoveEmptyEntries))
                    _recipients.Add(s);
            }

            /// <summary>
            /// Unlike AddRecipient, this adds the strings as given, without splitting them on ';'.
            /// </summary>
            public void AddRecipients(string[] addresses)
            {
                _recipients.AddRange(addresses);
            }

            public void AddAttachment(string attachmentFilePath)
            {
                _attachments.Add(attachmentFilePath);
            }

            public void AddAttachment(string[] attachmentFilePaths)
            {
                _attachments.AddRange(attachmentFilePaths);
            }

            public enum MailTypes
            {
                HTML,
                Text
            }
        }

        /// <summary>
        /// Returns false on any exception and discards it. The exception can come from parsing an
        /// address, opening an attachment or the send itself.
        /// </summary>
        public static bool SendEmail(EmailDetails ed)
        {
            using (var smtp = new SmtpClient(ed.SMTPAddress))
            using (var mm = new MailMessage())
            {
                try
                {
                    // MailAddressCollection.Add throws on a malformed address, and a missing
                    // attachment file throws when it is opened; both return false below.
                    foreach (var t in ed.Recipients)
                        mm.To.Add(t);

                    foreach (var attachment in ed.Attachments)
                    {
                        var attach = new Attachment(attachment); //Create the attachment from a path String   
                        mm.Attachments.Add(attach); //Add the attachment to the mail message
                    }

                    mm.Body = ed.Body;
                    mm.From = new MailAddress(ed.FromAddress);
                    // Only the HTML type sets an HTML body; Text sends plain text.
                    mm.IsBodyHtml = ed.MailType == EmailDetails.MailTypes.HTML;
                    mm.Priority = ed.Priority;
                    mm.Sender = new MailAddress(ed.FromAddress);
                    mm.Subject = ed.Subject;

                    smtp.Send(mm);
                    // Disposing the attachments closes the file streams they opened, both here and
                    // in the catch, so the files are not left open.
                    mm.Attachments.Dispose();
                    return true;
                }
                catch (Exception)
                {
                    mm.Attachments.Dispose();
                    return false;
                }
            }
        }

        /// <summary>
        /// Follows the same steps as the overload above, with two differences. Timeout is set to
        /// 600000 ms, which is ten minutes. The exception message is handed back through error,
        /// which stays "" on success.
        /// </summary>
        public static bool SendEmail(EmailDetails ed, out string error)
        {
            error = "";

            using (var smtp = new SmtpClient(ed.SMTPAddress) {Timeout = 600000})
            using (var mm = new MailMessage())
            {
                try
                {
                    foreach (var t in ed.Recipients)
                        mm.To.Add(t);

                    foreach (var attachment in ed.Attachments)
                    {
                        var attach = new Attachment(attachment); //Create the attachment from a path String   
                        mm.Attachments.Add(attach); //Add the attachment to the mail message
                    }

                    mm.Body = ed.Body;
                    mm.From = new MailAddress(ed.FromAddress);
                    mm.IsBodyHtml = ed.MailType == EmailDetails.MailTypes.HTML;
                    mm.Priority = ed.Priority;
                    mm.Sender = new MailAddress(ed.FromAddress);
                    mm.Subject = ed.Subject;

                    smtp.Send(mm);
                    mm.Attachments.Dispose();
                    return true;
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    mm.Attachments.Dispose();
                    return false;
                }
            }
        }

        /// <summary>
        /// Splits the input on CR and LF, drops empty lines, keeps only lines that
        /// IsValidEmailAddress accepts, and joins them with separator (";" when separator is null
        /// or empty). For three lines where the middle one fails, the result is "first;third".
        /// Lines are not trimmed, so surrounding spaces make a line fail. If no line passes, the
        /// result is "". A null input throws.
        /// </summary>
        public static string GetCSVFromMultilineTextBox(string emailAddresses, string separator)
        {
            var csv = "";
            if (string.IsNullOrEmpty(separator))
                separator = ";";

            var splitAddresses = emailAddresses.Split(new[] { '\n', '\r' },
                StringSplitOptions.RemoveEmptyEntries);

            foreach (var addr in splitAddresses)
            {
                if (IsValidEmailAddress(addr))
                {
                    if (!string.IsNullOrEmpty(csv))
                        csv += separator;
                    csv += addr;
                }
            }
            return csv;
        }

        /// <summary>
        /// The pattern allows letters, digits, '_', '-' and '.' before the '@'. After it comes
        /// either dot-separated labels or a bracketed form starting with three numeric groups. It
        /// ends in two or more letters or one to three digits, then an optional ']'.
        /// </summary>
        public static bool IsValidEmailAddress(string emailAddr)
        {
            var emailRegex =
                new Regex("^([a-zA-Z0-9_\\-\\.]+)@((\\[[0-9]{1,3}" + "\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))" +
                          "([a-zA-Z]{2,}|[0-9]{1,3})(\\]?)$");
            // When ';' is present, trailing semicolons are trimmed and every piece must match. An
            // empty piece, as from ";;", fails the match, so the whole string is rejected.
            if (emailAddr.Contains(";"))
            {
                //contains seperators. split it up and validate them
                var splitAddrs = emailAddr.TrimEnd(';').Split(';');
                foreach (var addr in splitAddrs)
                {
                    if (!emailRegex.IsMatch(addr))
                        return false;
                }
                return true;
            }
            return emailRegex.IsMatch(emailAddr);
        }
    }
}
