/*
 * A task model that, once initializeTaskToHandleRecordingOfData runs, turns the free-form
 * DataToRecordValueType string into a record type, number bounds and a list of allowed values.
 * That method must be called after DataToRecordValueType is set. Until then,
 * MinValueForDataIfNumber, MaxValueForDataIfNumber, DataToRecordType and ValidValues keep their
 * defaults. The copy constructor fills a new task from an existing one through
 * ReflectionHelper.Merge.
 */
using System;
using System.Collections.Generic;
using NodaTime;

namespace CSCore
{
   public class OrganizationTask : ModelBase
   {
      const string _Text = "Text";
      const string _Number = "Number";
      const string _YESNO = "YesNo";
      const string _YES = "Yes";
      const string _NO = "No";
      const string _LIST = "List";
      /// <summary>
      /// Set only for list-type tasks. It stays null on a new task whose type is not a list.
      /// </summary>
      List<string> _validValues;

      public OrganizationTask()
      {
      }

      public OrganizationTask(OrganizationTask atask)
      {
         ReflectionHelper.Merge(this, atask);
      }

      public string TaskId
      {
         get;
         set;
      }

      public string Title
      {
         get;
         set;
      }

      public string Description
      {
         get;
         set;
      }

      public string ScheduleId
      {
         get;
         set;
      }

      public LocalDateTime? DueDateTime
      {
         get;
         set;
      }

      public LocalDateTime? OverdueDateTime
      {
         get;
         set;
      }

      public LocalDateTime? MinStartDateTime
      {
         get;
         set;
      }

      public LocalDateTime? AssignedDateTime
      {
         get;
         set;
      }

      public string AssignedUserId
      {
         get;
         set;
      }

      public string AssignedUser
      {
         get;
         set;
      }

      public LocalDateTime? ClosedDateTime
      {
         get;
         set;
      }

      public string ClosedUserId
      {
         get;
         set;
      }

      public string ClosedUser
      {
         get;
         set;
      }

      public bool IsCompleted
      {
         get;
         set;
      }

      public bool IsClosed
      {
         get;
         set;
      }

      public string Exception
      {
         get;
         set;
      }

      public string Note
      {
         get;
         set;
      }

      public string EarlyLateReason
      {
         get;
         set;
      }

      public bool IsResultRequired
      {
         get;
         set;
      }

      public string Data
      {
         get;
         set;
      }

      public string DataToRecord
      {
         get;
         set;
      }

      public string DataToRecordValueType
      {
         get;
         set;
      }

      /// <summary>
      /// Stays -1 when no valid bound follows "Number" in DataToRecordValueType. The same applies
      /// to MaxValueForDataIfNumber.
      /// </summary>
      public int MinValueForDataIfNumber
      {
         get;
         private set;
      }

      public int MaxValueForDataIfNumber
      {
         get;
         private set;
      }

      public DataToRecordType DataToRecordType
      {
         get;
         private set;
      }

      public List<string> ValidValues { get { return _validValues; } }

      public void initializeTaskToHandleRecordingOfData()
      {
         // Reset on every call, so bounds from an earlier type string do not carry over.
         MinValueForDataIfNumber = -1;
         MaxValueForDataIfNumber = -1;

         if (String.IsNullOrEmpty(DataToRecordValueType) || String.IsNullOrWhiteSpace(DataToRecordValueType))
         {
            DataToRecordType = DataToRecordType.None;
         }
         else
         {
            // Writes the trimmed string back into the property, so the call changes
            // DataToRecordValueType itself.
            DataToRecordValueType = DataToRecordValueType.Trim();
            // Uses substring tests in the order Text, Number, then YesNo/List. A string containing
            // more than one of these keywords takes the first match.
            if (DataToRecordValueType.Contains(_Text))
            {
               DataToRecordType = DataToRecordType.Text;
            }
            else if (DataToRecordValueType.Contains(_Number))
            {
               DataToRecordType = DataToRecordType.Number;
               // Segments are split on ';'. The segment after the keyword is the minimum and the
               // next one is the maximum, and any further segments are ignored. For example,
               // "Number;1;10" gives Min=1 and Max=10. "Number;x;10" gives Min=-1 and Max=10,
               // because a segment that fails to parse leaves its bound at -1.
               var splitResults = DataToRecordValueType.Split(';');
               if (splitResults.Length > 1)
               {
                  for (var i = 1; i < splitResults.Length; i++)
                  {
                     var results = -1;
                     if (i == 1)
                     {
                        if (int.TryParse(splitResults[i], out results))
                        {
                           MinValueForDataIfNumber = results;
                        }
                     }

                     if (i == 2)
                     {
                        if (int.TryParse(splitResults[i], out results))
                        {
                           MaxValueForDataIfNumber = results;
                        }
                     }
                  }
               }
            }
            else if (DataToRecordValueType.Contains(_YESNO) || DataToRecordValueType.Contains(_LIST))
            {
               DataToRecordType = DataToRecordType.List;
               // A new list is built on each call, replacing any values from before.
               _validValues = new List<string>();

               // YesNo is checked before List, so its values are always the fixed pair "Yes" and
               // "No". For example, "List;Red;Blue" gives ["Red", "Blue"], while "YesNo" gives
               // ["Yes", "No"].
               if (DataToRecordValueType.Contains(_YESNO))
               {
                  _validValues.Add(_YES);
                  _validValues.Add(_NO);
               }
               else
               {
                  var splitResults = DataToRecordValueType.Split(';');
                  if (splitResults.Length > 1)
                  {
                     for (var i = 1; i < splitResults.Length; i++)
                     {
                        _validValues.Add(splitResults[i]);
                     }
                  }
               }
            }
         }
      }
   }
}
