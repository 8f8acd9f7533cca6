/*
 * Holds one chat room's summary for data binding: the latest message, the user and sender details,
 * read state, paging values and a list of loaded messages. A few setters raise change
 * notifications through the base class, and computed properties turn raw fields into display text:
 * names with a company prefix, a relative timestamp, and placeholders for image and file messages.
 * Properties without notifying setters, such as the timestamp and MessageList, depend on
 * MemberPropertyChanged being called after they change so that bound views refresh.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace QualaTix.Models
{
    public class ChattingRoom : NotifyPropertyChanged
    {
        public ChattingMessageType ChattingRoomMessageType
        {
            get { return _ChattingRoomMessageType; }
            set
            {
                _ChattingRoomMessageType = value;
                OnPropertyChanged("ChattingRoomMessageType");
            }
        }

        /// <summary>
        /// Setting the message also notifies LastChattingMessageString, because that property is
        /// derived from this one and would otherwise show stale text.
        /// </summary>
        public string ChattingRoomMessage
        {
            get { return _ChattingRoomMessage; }
            set 
            {
                _ChattingRoomMessage = value;
                OnPropertyChanged("ChattingRoomMessage");
                OnPropertyChanged("LastChattingMessageString");
            }
        }

        public DateTime ChattingRoomMessageRegDatetime { get; set; }
        public long ChattingRoomSeq { get; set; }

        public string ChattingRoomUserIdx { get; set; }
        public string ChattingRoomUserCompanyIdx { get; set; }
        public string ChattingRoomUserCompanyName { get; set; }
        public string ChattingRoomUserType { get; set; }
        public string ChattingRoomUserName { get; set; }

        public string ChattingRoomUserLastReadYn { get; set; }
        int _ChattingRoomUserReadCount;
        /// <summary>
        /// Unlike most fields here, the read count notifies on change, so a bound counter updates
        /// as soon as the value is assigned.
        /// </summary>
        public int ChattingRoomUserReadCount { get { return _ChattingRoomUserReadCount; } set { _ChattingRoomUserReadCount = value; OnPropertyChanged("ChattingRoomUserReadCount"); } }

        public string ChattingRoomFromUserCompanyIdx { get; set; }
        public string ChattingRoomFromUserCompanyName { get; set; }
        public string ChattingRoomFromUserType { get; set; }
        public string ChattingRoomFromIdx { get; set; }
        public string ChattingRoomFromName { get; set; }

        public bool IsBeforeMessageEnd { get; set; } = false;

        public int OrderByNumbering { get; set; } = 0;
        public int NowCurPage { get; set; }

        /// <summary>
        /// Expects ChattingRoomUserIdx to be non-null, since its Length is read directly. An ID
        /// starting with 'C' shows the bare name; any other ID, including an empty one, gets a
        /// company prefix when a company name exists, e.g. company "X" and name "Kim" give "[X]
        /// Kim".
        /// </summary>
        public string ShowChattingRoomUserName
        {
            get
            {
                if (ChattingRoomUserIdx.Length >= 1)
                {
                    if (this.ChattingRoomUserIdx[0] == 'C')
                    {
                        return this.ChattingRoomUserName;
                    }
                    else
                    {
                        return string.IsNullOrEmpty(this.ChattingRoomUserCompanyName) == false ? string.Format("[{0}] ", this.ChattingRoomUserCompanyName) + this.ChattingRoomUserName : this.ChattingRoomUserName;
                    }
                }
                else
                {
                    return string.IsNullOrEmpty(this.ChattingRoomUserCompanyName) == false ? string.Format("[{0}] ", this.ChattingRoomUserCompanyName) + this.ChattingRoomUserName : this.ChattingRoomUserName;
                }
            }
        }

        /// <summary>
        /// Follows the same rule as ShowChattingRoomUserName, but uses the sender fields;
        /// ChattingRoomFromIdx must be non-null for the same reason.
        /// </summary>
        public string ShowChattingRoomFromName
        {
            get
            {
                if (ChattingRoomFromIdx.Length >= 1)
                {
                    if (this.ChattingRoomFromIdx[0] == 'C')
                    {
                        return this.ChattingRoomFromName;
                    }
                    else
                    {
                        return string.IsNullOrEmpty(this.ChattingRoomFromUserCompanyName) == false ? string.Format("[{0}] ", this.ChattingRoomFromUserCompanyName) + this.ChattingRoomFromName : this.ChattingRoomFromName;
                    }
                }
                else
                {
                    return string.IsNullOrEmpty(this.ChattingRoomFromUserCompanyName) == false ? string.Format("[{0}] ", this.ChattingRoomFromUserCompanyName) + this.ChattingRoomFromName : this.ChattingRoomFromName;
                }
            }
        }

        /// <summary>
        /// A message from today shows the AM/PM designator and 24-hour time. An older one shows
        /// month and day. Year 1 is the year of an unassigned DateTime, so that case returns an
        /// empty string. The comparison uses local DateTime.Now, so the same value switches format
        /// after midnight.
        /// </summary>
        public string LastDateTimeString
        {
            get
            {
                if (ChattingRoomMessageRegDatetime.Date == DateTime.Now.Date)
                {
                    return ChattingRoomMessageRegDatetime.ToString("tt HH:mm");
                }
                else if (ChattingRoomMessageRegDatetime.Year != 1)
                {
                    return ChattingRoomMessageRegDatetime.ToString("M월 d일");
                }
                else
                {
                    return string.Empty;
                }
            }
        }
        /// <summary>
        /// Image (I) and file (F) messages show fixed placeholder text instead of their raw
        /// content; every other type shows the message itself.
        /// </summary>
        public string LastChattingMessageString
        {
            get
            {
                if (this.ChattingRoomMessageType == ChattingMessageType.I)
                {
                    return "(이미지)";
                }
                else if (this.ChattingRoomMessageType == ChattingMessageType.F)
                {
                    return "(파일 전송)";
                }
                else
                {
                    return this.ChattingRoomMessage;
                }
            }
        }

        public ObservableCollection<ChatItem> MessageList { get; set; } = new ObservableCollection<ChatItem>();

        /// <summary>
        /// Returns the last loaded message when the list has any. Otherwise it builds a new
        /// ChatItem from the room's own summary fields, so a room with no loaded history still has
        /// a last message to show. The fallback is a fresh object on every read.
        /// </summary>
        public ChatItem LastMessage
        {
            get
            {
                return (null != this.MessageList && 0 < this.MessageList.Count) ?
                    this.MessageList[this.MessageList.Count - 1] :
                    new ChatItem() { ChattingRoomMessageType = this.ChattingRoomMessageType, ChattingRoomMessage = this.ChattingRoomMessage, ChattingRoomMessageRegDatetime = this.ChattingRoomMessageRegDatetime };
            }
        }

        /// <summary>
        /// Backing fields for the two notifying properties at the top of the class.
        /// </summary>
        ChattingMessageType _ChattingRoomMessageType;
        string _ChattingRoomMessage;

        /// <summary>
        /// Returns the first character of the user ID as a string, or empty when the ID is null;
        /// this is the same character ShowChattingRoomUserName checks for 'C'.
        /// </summary>
        public string UserIdxFirstString
        {
            get
            {
                return ChattingRoomUserIdx == null ? string.Empty : ChattingRoomUserIdx.Substring(0, 1);
            }
        }

        /// <summary>
        /// Call this after changing MessageList contents or the message timestamp, since those
        /// changes raise no notification of their own.
        /// </summary>
        public void MemberPropertyChanged()
        {
            OnPropertyChanged("LastMessage");
            OnPropertyChanged("LastDateTimeString");
            OnPropertyChanged("ChattingRoomMessage");
        }

        public override string ToString()
        {
            // Produces the user name followed by the registration time, e.g. "Kim 2020-01-02
            // 13:45:00".
            return string.Format("{0} {1:yyyy-MM-dd HH:mm:ss}", this.ChattingRoomUserName, this.ChattingRoomMessageRegDatetime);
        }
    }
}
