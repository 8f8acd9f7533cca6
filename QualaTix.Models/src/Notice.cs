/*
 * A notice record with audience flags, an optional display window and read tracking. Several
 * properties raise change notices through the base class so a bound view can refresh. Checking a
 * notice stamps ReadDateTime, and IsEdited compares that stamp with NoticeUptDatetime to flag a
 * notice updated after it was read. IsShow combines NoticeState, NoticeAction and the optional
 * start and end times into one visibility test, and ChangeEditedNotice overwrites the stored
 * fields from a newer copy.
 */
using System;

namespace QualaTix.Models
{
    public class Notice : NotifyPropertyChanged
    {
        public long NoticeSeq { get; set; }
        public string NoticeCompanyIdx { get; set; }
        public bool NoticeCompanyChildUseYn { get; set; }
        public bool NoticeTypeCompanyUseYn { get; set; }
        public bool NoticeTypeRiderUseYn { get; set; }
        public bool NoticeTypeShopUseYn { get; set; }
        public DateTime NoticeStartDate { get; set; }
        public DateTime NoticeStartDatetime { get; set; }
        public bool NoticeStartDatetimeUseYn { get; set; }
        public DateTime NoticeEndDatetime { get; set; }
        public bool NoticeEndDatetimeUseYn { get; set; }
        private string _NoticeTitle;
        public string NoticeTitle
        {
            get { return _NoticeTitle; }
            set
            {
                _NoticeTitle = value;
                OnPropertyChanged(nameof(NoticeTitle));
            }
        }
        private string _NoticeContent;
        public string NoticeContent
        {
            get { return _NoticeContent; }
            set
            {
                _NoticeContent = value;
                OnPropertyChanged(nameof(NoticeContent));
            }
        }
        public bool NoticeState { get; set; }
        public string CompanyName { get; set; }
        public DateTime NoticeRegDatetime { get; set; }
        public string NoticeWriter { get; set; }
        private bool _NoticeImportantYn = false;
        public bool NoticeImportantYn
        {
            get { return _NoticeImportantYn; }
            set
            {
                _NoticeImportantYn = value;
                OnPropertyChanged(nameof(NoticeImportantYn));
            }
        }
        private bool _NoticeWriterViewYn = false;
        public bool NoticeWriterViewYn
        {
            get { return _NoticeWriterViewYn; }
            set
            {
                _NoticeWriterViewYn = value;
                OnPropertyChanged(nameof(NoticeWriterViewYn));
            }
        }
        private string _NoticeWriterName;
        public string NoticeWriterName
        {
            get { return _NoticeWriterName; }
            set
            {
                _NoticeWriterName = value;
                OnPropertyChanged(nameof(NoticeWriterName));
            }
        }
        private DateTime _NoticeUptDatetime;
        public DateTime NoticeUptDatetime
        {
            get { return _NoticeUptDatetime; }
            set
            {
                _NoticeUptDatetime = value;
                OnPropertyChanged(nameof(NoticeUptDatetime));
            }
        }
        public string NoticeLastModifier { get; set; }
        public NoticeActionType NoticeAction { get; set; }
        public string NoticeLinkUrl { get; set; }
        public string NoticeLinkTitle { get; set; }
        public bool NoticeTopFixedYn { get; set; }
        private bool _IsChecked = false;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                OnPropertyChanged(nameof(IsChecked));

                // Only raises IsEdited's change notice; its setter stores nothing.
                IsEdited = true;

                // Only checking stamps the read time; unchecking keeps the previous one.
                if (IsChecked)
                    ReadDateTime = DateTime.Now;
            }
        }

        /// <summary>
        /// Replaces CRLF pairs with spaces and appends a run of spaces as padding; a null title
        /// gives an empty string with no padding.
        /// </summary>
        public string NoticeTitleNonLine
        {
            get
            {
                return NoticeTitle == null ? "" : NoticeTitle.Replace("\r\n", " ") + "          ";
            }
        }
        /// <summary>
        /// Unlike the title, this throws when NoticeContent is null and adds no padding; lone LF
        /// breaks are kept.
        /// </summary>
        public string NoticeContentNonLine
        {
            get
            {
                return NoticeContent.Replace("\r\n", " ");
            }
        }

        /// <summary>
        /// Defaults to DateTime's minimum, year 1, which IsEdited treats as never read.
        /// </summary>
        private DateTime _ReadDateTime = new DateTime();
        public DateTime ReadDateTime
        {
            get { return _ReadDateTime; }
            set
            {
                _ReadDateTime = value;
                OnPropertyChanged(nameof(ReadDateTime));
            }
        }

        public bool IsEdited
        {
            get
            {
                // True only when the notice has been read (ReadDateTime not year 1),
                // NoticeUptDatetime is set, and the read came before that update, so an unread
                // notice is never flagged. For example, read at 10:00 and updated at 11:00 gives
                // true, while read at 12:00 gives false.
                DateTime readDateTime = ReadDateTime;
                if (readDateTime.Year != 1)
                    readDateTime = NoticeUptDatetime;
                
                if (readDateTime.Year != 1)
                    return ReadDateTime < NoticeUptDatetime;
                else
                    return false;
            }
            // Ignores the value and only raises the change notice, so assigning it makes a view
            // re-read the computed result.
            set { OnPropertyChanged(nameof(IsEdited)); }
        }

        /// <summary>
        /// Visible only when NoticeState is true, the action is not Delete, and now falls inside
        /// the window; each bound applies only when its UseYn flag is set, and the exact start and
        /// end instants still count as visible.
        /// </summary>
        public bool IsShow
        {
            get
            {
                if (NoticeState)
                {
                    if (NoticeAction != NoticeActionType.Delete)
                    {
                        if (NoticeStartDatetimeUseYn && System.DateTime.Now < NoticeStartDatetime)
                        {
                            return false;
                        }

                        if (NoticeEndDatetimeUseYn && NoticeEndDatetime < System.DateTime.Now)
                        {
                            return false;
                        }

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
                
                
            }
        }

        /// <summary>
        /// Copies the stored notice fields but not IsChecked or ReadDateTime, so the local read
        /// state survives; the final assignment lets IsEdited be re-read against the new
        /// NoticeUptDatetime.
        /// </summary>
        public void ChangeEditedNotice(Notice notice)
        {
            this.NoticeSeq = notice.NoticeSeq;
            this.NoticeCompanyIdx = notice.NoticeCompanyIdx;
            this.NoticeCompanyChildUseYn = notice.NoticeCompanyChildUseYn;
            this.NoticeTypeCompanyUseYn = notice.NoticeTypeCompanyUseYn;
            this.NoticeTypeRiderUseYn = notice.NoticeTypeRiderUseYn;
            this.NoticeTypeShopUseYn = notice.NoticeTypeShopUseYn;
            this.NoticeStartDate = notice.NoticeStartDate;
            this.NoticeStartDatetime = notice.NoticeStartDatetime;
            this.NoticeStartDatetimeUseYn = notice.NoticeStartDatetimeUseYn;
            this.NoticeEndDatetime = notice.NoticeEndDatetime;
            this.NoticeEndDatetimeUseYn = notice.NoticeEndDatetimeUseYn;
            this.NoticeTitle = notice.NoticeTitle;
            this.NoticeContent = notice.NoticeContent;
            this.NoticeState = notice.NoticeState;
            this.CompanyName = notice.CompanyName;
            this.NoticeRegDatetime = notice.NoticeRegDatetime;
            this.NoticeWriter = notice.NoticeWriter;
            this.NoticeImportantYn = notice.NoticeImportantYn;
            this.NoticeWriterViewYn = notice.NoticeWriterViewYn;
            this.NoticeWriterName = notice.NoticeWriterName;
            this.NoticeUptDatetime = notice.NoticeUptDatetime;
            this.NoticeLastModifier = notice.NoticeLastModifier;
            this.NoticeAction = notice.NoticeAction;
            this.NoticeLinkUrl = notice.NoticeLinkUrl;
            this.NoticeLinkTitle = notice.NoticeLinkTitle;
            this.NoticeTopFixedYn = notice.NoticeTopFixedYn;

            IsEdited = true;
        }

        public override string ToString()
        {
            // Gives an empty string when the title is null.
            return string.Format("{0}", NoticeTitle);
        }
    }
}
