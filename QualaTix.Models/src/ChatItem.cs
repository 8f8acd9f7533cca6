using System;

namespace QualaTix.Models
{
    /// <summary>
    /// 채팅 정보
    /// </summary>
    public class ChatItem
    {
        /// <summary>
        /// 본인이 보낸 채팅 여부
        /// </summary>
        public bool IsMyChat { get; set; }

        /// <summary>
        /// 날짜선 표시 여부
        /// </summary>
        public bool IsDateTimeDate { get; set; }

        /// <summary>
        /// 채팅방 시퀀스
        /// </summary>
        public long ChattingRoomSeq { get; set; }

        /// <summary>
        /// 메시지 시퀀스
        /// </summary>
        public long ChattingRoomMessageSeq { get; set; }

        /// <summary>
        /// 발신자 아이디
        /// </summary>
        public string ChattingRoomFromIdx { get; set; }

        /// <summary>
        /// 발신자 회사명
        /// </summary>
        public string ChattingRoomFromUserCompanyName { get; set; }

        /// <summary>
        /// 발신자 회사 아이디
        /// </summary>
        public string ChattingRoomFromUserCompanyIdx { get; set; }

        /// <summary>
        /// 발신자 유형
        /// </summary>
        public string ChattingRoomFromUserType { get; set; }


        /// <summary>
        /// 발신자 명
        /// </summary>
        public string ChattingRoomFromName { get; set; }

        /// <summary>
        /// 전송된 채팅
        /// </summary>
        public string ChattingRoomMessage { get; set; }

        /// <summary>
        /// 전송된 채팅 유형
        /// </summary>
        public ChattingMessageType ChattingRoomMessageType { get; set; }

        /// <summary>
        /// 채팅 전송일시
        /// </summary>
        public DateTime ChattingRoomMessageRegDatetime { get; set; }

        /// <summary>
        /// 보여지는 발신자
        /// </summary>
        public string ShowChattingRoomFromName
        {
            get
            {
                // A sender id starting with 'C' is a company, so its own name is shown without the
                // company bracket prefix that other senders get.
                if (!string.IsNullOrEmpty(ChattingRoomFromIdx) && ChattingRoomFromIdx[0] == 'C')
                    return ChattingRoomFromName;

                // Without a company name the plain sender name is shown; otherwise the company
                // goes in front, for example "[ABC] Kim".
                return string.IsNullOrEmpty(ChattingRoomFromUserCompanyName)
                ? ChattingRoomFromName : $"[{ChattingRoomFromUserCompanyName}] " + ChattingRoomFromName;
            }
        }

        /// <summary>
        /// 보낸 유형
        /// </summary>
        public string SenderType
        {
            get
            {
                // This check keeps the [0] index below from throwing on an empty id.
                if (string.IsNullOrEmpty(ChattingRoomFromIdx))
                    return string.Empty;

                // Only the first character of the id decides the sender type; an id with any other
                // first letter gives an empty label, the same as a null or empty id.
                char userTypeStart = ChattingRoomFromIdx[0];

                // The match is case-sensitive, so ids starting with 'c' or 'r' also get the empty
                // label.
                if (userTypeStart == 'C')
                {
                    return "회사";
                }
                else if (userTypeStart == 'R')
                {
                    return "기사";
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 유저 Idx에 대한 첫 자리 문자열
        /// </summary>
        public string UserIdxFirstString
        {
            get
            {
                // The empty check keeps Substring(0, 1) from throwing on an empty id.
                if (string.IsNullOrEmpty(ChattingRoomFromIdx))
                    return string.Empty;

                // Returns just the first character of the sender id, which is the same character
                // SenderType and ShowChattingRoomFromName branch on.
                return ChattingRoomFromIdx.Substring(0, 1);
            }
        }

        /// <summary>
        /// 채팅/파일/이미지를 화면에 보여줄 유형으로 변경한 문자열
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Images and files show a fixed label instead of their message body, so list previews
            // never display a file name or link text.
            switch (ChattingRoomMessageType)
            {
                case ChattingMessageType.I:
                    return "이미지";
                case ChattingMessageType.F:
                    return "파일 전송";
                default:
                    if (ChattingRoomMessage == null)
                        return string.Empty;

                    // Windows line breaks become spaces so a multi-line message fits on one
                    // preview line; a lone "\n" is left as it is.
                    return ChattingRoomMessage.Replace("\r\n", " ");
            }
        }

        /// <summary>
        /// 채팅 메시지의 고유성을 확인하기 위해 시퀀스를 확인.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // A non-ChatItem obj becomes null through as, which the typed overload treats as not
            // equal.
            return Equals(obj as ChatItem);
        }

        /// <summary>
        /// 채팅 메시지의 고유성을 확인하기 위해 시퀀스를 확인.
        /// </summary>
        /// <param name="chatItem"></param>
        /// <returns></returns>
        public bool Equals(ChatItem chatItem)
        {
            if (chatItem == null)
                return false;

            // Two chat items are equal only when both the room sequence and the message sequence
            // match, so a message sequence repeated in a different room does not count as a
            // duplicate.
            if (ChattingRoomSeq == chatItem.ChattingRoomSeq)
                return ChattingRoomMessageSeq == chatItem.ChattingRoomMessageSeq;

            return false;
        }

        /// <summary>
        /// 시퀀스로 HashCode를 계산
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // This hash is built from the room and message sequences, the same fields Equals
            // compares, so items that are equal by Equals hash the same.
            unchecked
            {
                // The 397 multiplier keeps swapped sequences apart: room 1 with message 2 hashes
                // to 399, room 2 with message 1 to 795. unchecked lets the product wrap instead of
                // throwing in a checked build.
                return (ChattingRoomSeq.GetHashCode() * 397) ^ ChattingRoomMessageSeq.GetHashCode();
            }
        }
    }
}
