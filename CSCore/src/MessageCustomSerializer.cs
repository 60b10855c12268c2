/*
 * Converts a Message into the nested PostMessage shape and serializes that with CSJsonConvert. The
 * To text is split on semicolons, and each piece is read as "Last,First". Each piece is matched by
 * trimmed names against the recipient list given to the constructor, and the matched contact GUID
 * is added to the post. Pieces that find no match are dropped. IsUrgent is true only when Priority
 * equals MessagePriority.Urgent.
 */
using TeltaLor.Client;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;

namespace CSCore
{
    public class MessageCustomSerializer : ICustomModelSerializer
    {
        List<MessageRecipient> _recipients;

        public MessageCustomSerializer(List<MessageRecipient> messageRecipients)
        {
            _recipients = messageRecipients;
        }

        public string Serialize(ModelBase model)
        {
            string myJsonString = "";

            if (model != null)
            {
                Message csMessage = (Message)model;
                PostMessage mySend = new PostMessage();

                mySend.Subject = csMessage.Subject;
                mySend.IsUrgent = csMessage.Priority == MessagePriority.Urgent;
                mySend.Message = csMessage.Body;

                // For example, "B,A;D,C" gives the pieces "B,A" and "D,C", and each is looked up
                // separately. To must be non-null here.
                string[] recipientArray = csMessage.To.Split(';');
                for(int i = 0; i < recipientArray.Length; i++)
                {
                    string guid = GetRecipientsGuid(recipientArray[i]);
                    if (guid != null && guid.Length > 0)
                    {
                        mySend.To.Add(guid);
                    }

                }

                myJsonString = CSJsonConvert.Serialize(mySend);
                
            }

            return myJsonString;
        }


        string GetRecipientsGuid(string theFullname)
        {
            string[] splitString = System.Text.RegularExpressions.Regex.Split(theFullname, ",");

            // "B,A" gives last name B and first name A. Any further comma parts are ignored, and a
            // piece with no comma gets an empty first name.
            string firstName = splitString.Length > 1 ? splitString[1] : ""; //Name is ordered as last Name, First name
            string lastName = splitString[0];
            string guid = "";

            // With a null recipient list or an empty piece, the empty GUID is returned, and the
            // caller then skips it.
            if (theFullname != null && theFullname.Length > 0 && _recipients != null)
            {
                var matches = _recipients.Where(r => r.FirstName.Trim() == firstName.Trim() && r.LastName.Trim() == lastName.Trim()).ToList();

                if(matches != null && matches.Count > 0)
                {
                    // If several recipients share both names, the first one in list order supplies
                    // the GUID.
                    guid = matches.FirstOrDefault().ContactGuid;
                }
            }

            return guid;
        }

        /// <summary>
        /// Payload type that is actually serialized. To starts as an empty list so that GUIDs can
        /// be added straight away.
        /// </summary>
        public  class PostMessage
        {
            public PostMessage()
            {
                To = new List<string>();
                IsUrgent = false;
            }

            public List<string> To { get; set; }

            public string Subject { get; set; }

            public string Message { get; set; }

            public bool IsUrgent { get; set; }
        }
    }

}
