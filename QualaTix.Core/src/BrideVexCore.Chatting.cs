/*
 * Chat and card-deposit calls for the partial core class: each builds a JSON or dictionary body
 * and sends it through the Get, Post and Put helpers to paths under ApiAddress.
 * GetChttingRoomMessage pages older messages into a room and keeps NowCurPage, IsBeforeMessageEnd
 * and a leading date separator in step across calls. The public SendMessage overloads only pick
 * the room number and pass it to one private sender. SetCardDeposit stores the parsed reply in
 * CardDepositResponse and copies its balance into ShopInfo, while GetCardDepositCheck resets that
 * property and returns its parse without storing it.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using QualaTix.Models;

namespace QualaTix.Core
{
    public partial class BrideVexCore : NotifyPropertyChanged
    {
        public ChattingRoom GetChttingRoomMessage(ChattingRoom chattingRoom, int perPage = 30)
        {
            ObservableCollection<ChatItem> messageList;
            // A missing list, an empty list or NowCurPage of 0 all start from a new empty list, so
            // page 0 acts as a full reload that discards earlier messages.
            if (chattingRoom.MessageList == null)
            {
                messageList = new ObservableCollection<ChatItem>();
            }
            else
            {
                if (chattingRoom.MessageList.Count < 1 || chattingRoom.NowCurPage == 0)
                {
                    messageList = new ObservableCollection<ChatItem>();
                }
                else
                {
                    messageList = new ObservableCollection<ChatItem>(chattingRoom.MessageList);
                }
            }

            var getMessage = new JObject();
            getMessage.Add("perPage", perPage);
            // Server pages are one-based: NowCurPage 0 requests page 1, and NowCurPage only
            // advances when a page comes back with items.
            getMessage.Add("curPage", chattingRoom.NowCurPage + 1);


            var getMessageResult = Get($"{ApiAddress}/pc/common/chatting/room/{chattingRoom.ChattingRoomSeq}", getMessage);
            var addList = new ObservableCollection<ChatItem>();
            foreach (var item in (JArray)getMessageResult["data"])
            {
                var getMessageResultMessageItem = JTokenConverter<ChatItem>.Convert(item);
                // A message counts as the shop's own when its sender index equals
                // ShopInfo.ShopIdx.
                getMessageResultMessageItem.IsMyChat = ShopInfo.ShopIdx == getMessageResultMessageItem.ChattingRoomFromIdx;
                addList.Add(getMessageResultMessageItem);
            }

            // An empty page means no older messages remain, so IsBeforeMessageEnd is set and the
            // room returns with NowCurPage unchanged.
            if (addList.Count < 1)
            {
                if (messageList.Count > 0)
                {
                    if (messageList[0].IsDateTimeDate)
                    {
                        messageList.Remove(messageList[0]);
                    }
                }

                chattingRoom.IsBeforeMessageEnd = true;

                return chattingRoom;
            }
            else
            {
                chattingRoom.NowCurPage++;
            }

            if (0 < messageList.Count && messageList[0].IsDateTimeDate)
            {
                messageList.RemoveAt(0);
            }

            // Each fetched item goes in at index 0 in turn, so the page's order is reversed and
            // the last item received ends up on top.
            foreach (var item in addList)
            {

                if (0 < messageList.Count())
                {
                    // Only the calendar day is compared. For example, if the top entry is dated
                    // day 3 at 09:00 and the new item day 2 at 23:50, a separator carrying day 3
                    // at 09:00 is inserted above the top entry, then the day-2 item goes above
                    // that.
                    var beforMessage = messageList[0].ChattingRoomMessageRegDatetime;
                    var nowMessage = item.ChattingRoomMessageRegDatetime;
                    if (!(beforMessage.Year == nowMessage.Year &&
                        beforMessage.Month == nowMessage.Month &&
                        beforMessage.Day == nowMessage.Day))
                    {
                        var dateItem = new ChatItem();
                        dateItem.IsDateTimeDate = true;
                        dateItem.ChattingRoomSeq = messageList[0].ChattingRoomSeq;
                        dateItem.ChattingRoomMessageRegDatetime = messageList[0].ChattingRoomMessageRegDatetime;
                        messageList.Insert(0, dateItem);
                    }
                }

                messageList.Insert(0, item);
            }

            // The final separator heads the oldest day on the list. On the next load it is
            // removed before new items go in, so the comparison above works against a message.
            var dateHeader = new ChatItem();
            dateHeader.IsDateTimeDate = true;
            // The list cannot be empty here, because the non-empty page has inserted at least one
            // item.
            dateHeader.ChattingRoomSeq = messageList[0].ChattingRoomSeq;
            dateHeader.ChattingRoomMessageRegDatetime = messageList[0].ChattingRoomMessageRegDatetime;
            messageList.Insert(0, dateHeader);
            // The old collection instance is emptied before the new one replaces it, so anything
            // still holding the old reference sees it cleared.
            chattingRoom.MessageList?.Clear();
            chattingRoom.MessageList = messageList;
            if (0 < chattingRoom.MessageList.Count)
            {
                // The room's summary text and time come from the final entry in the list.
                chattingRoom.ChattingRoomMessage = chattingRoom.MessageList[chattingRoom.MessageList.Count - 1].ChattingRoomMessage;
                chattingRoom.ChattingRoomMessageRegDatetime = chattingRoom.MessageList[chattingRoom.MessageList.Count - 1].ChattingRoomMessageRegDatetime;
            }
            chattingRoom.MemberPropertyChanged();
            return chattingRoom;
        }

        public void SendMessage(ChattingRoom chattingRoom, string message, System.IO.FileInfo file)
        {
            SendMessage(chattingRoom.ChattingRoomSeq, message, file);
        }
        public void SendMessage(ChatItem chatItem, string message, System.IO.FileInfo file)
        {
            SendMessage(chatItem.ChattingRoomSeq, message, file);
        }
        /// <summary>
        /// Keys are added only when present, so a call with neither message nor file posts an empty
        /// body; the file goes in as a FileInfo object and its encoding is left to Post.
        /// </summary>
        void SendMessage(long chattingRoomSeq, string message, System.IO.FileInfo file)
        {
            var sendBody = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(message))
            {
                sendBody.Add("chattingRoomMessage", message);
            }

            if (file != null)
            {
                sendBody.Add("chattingRoomMessageFile", file);
            }

            Post($"{ApiAddress}/pc/common/chatting/room/{chattingRoomSeq}", sendBody);
        }

        public void SetChattingRoomRead(ChattingRoom chattingRoom)
        {
            var setChattingRoomRead = new JObject();
            setChattingRoomRead.Add("chattingRoomUserLastReadYn", "Y");
            // The read flag is set for this shop only, identified by ShopInfo.ShopIdx in the path.
            Put($"{ApiAddress}/pc/common/chatting/room/{ chattingRoom.ChattingRoomSeq }/read/{ShopInfo.ShopIdx}", setChattingRoomRead);
        }

        public void CreateChttingRoom(string chattingRoomToIdx)
        {
            var body = new JObject();
            body.Add("chattingRoomToIdx", chattingRoomToIdx);
            Post($"{ApiAddress}/pc/common/chatting/room/", body);
        }

        public void SetAllChattingRoomRead()
        {
            // Sends no body; the path alone marks every room read.
            Put($"{ApiAddress}/pc/common/chatting/read-all", null);
        }

        public CardDepositResponse CardDepositResponse { get; private set; }

        public void SetCardDeposit(CardDepositInfo cardDepositInfo)
        {
            JObject body = new JObject();
            body["cardNo"] = cardDepositInfo.CardNo;
            // Nullable month and year are formatted as two digits, so 3 becomes "03"; a null value
            // leaves the field null.
            body["expireMonth"] = cardDepositInfo.ExpireMonth?.ToString("D2");
            body["expireYear"] = cardDepositInfo.ExpireYear?.ToString("D2");
            body["cardPw"] = cardDepositInfo.CardPw;
            body["birthday"] = cardDepositInfo.Birthday;
            body["userName"] = cardDepositInfo.UserName;
            body["amount"] = cardDepositInfo.Amount;
            // Amounts below 50000 force quota 0 whatever Quota holds: 30000 with Quota 3 sends 0,
            // while 50000 sends 3.
            if (50000 > cardDepositInfo.Amount)
            {
                body["quota"] = 0;
            }
            else
            {
                body["quota"] = cardDepositInfo.Quota;
            }
            if(string.IsNullOrEmpty(cardDepositInfo.MobileNumber) == false)
            {
                body["mobileNumber"] = cardDepositInfo.MobileNumber;
            }
            if (string.IsNullOrEmpty(cardDepositInfo.UserEmail) == false)
            {
                body["userEmail"] = cardDepositInfo.UserEmail;
            }
           

            JObject response = Post($"{ApiAddress}/pc/deposit/card", body);
            CardDepositResponse = JTokenConverter<CardDepositResponse>.Convert(response["data"]);
            // LocalResult is set only after the reply parses, and the returned balance then
            // overwrites the shop's balance.
            CardDepositResponse.LocalResult = true;
            ShopInfo.ShopAccountBalance = CardDepositResponse.ShopAccountBalance;
        }

        public CardDepositResponse GetCardDepositCheck()
        {
            // The stored response is reset to a new empty instance; the parsed check result is
            // returned to the caller and not kept in the property.
            CardDepositResponse = new CardDepositResponse();
            var response = Get($"{ApiAddress}/pc/deposit/card/check", null);
            return JTokenConverter<CardDepositResponse>.Convert(response["data"]);
        }
    }
}
