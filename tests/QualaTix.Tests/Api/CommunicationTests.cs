using System;
using System.IO;
using System.Linq;
using QualaTix.Models;
using Xunit;

namespace QualaTix.Tests.Api
{
    public class CommunicationTests : ApiTestBase
    {
        public CommunicationTests(ApiFixture fixture) : base(fixture) { }

        [Fact]
        public void Notices_for_shops_are_listed_read_and_their_read_times_kept_and_ad_clicks_recorded()
        {
            // A unique file name keeps read times from other runs out. The file is kept under the
            // application's base directory, where finally deletes it.
            string readFile = "notice-read-" + Guid.NewGuid().ToString("N") + ".csv";
            try
            {
                var notices = Core.GetNoticeList(readFile, 0, 0);
                Assert.Equal(new long[] { 31, 32 }, notices.Select(n => n.NoticeSeq));   // the riders' notice is not shown
                Assert.Equal(31, Core.GetShowNoticeList().First().NoticeSeq);            // top fixed first
                Assert.StartsWith("비가 오는 날", Core.GetNoticeDetail(notices[1]).NoticeContent);

                var readAt = new DateTime(2025, 3, 3, 8, 15, 0);
                // The read time is set on the listed object; SaveNoticeListReadTime writes it and
                // the next list reads it back.
                notices[1].ReadDateTime = readAt;
                Core.SaveNoticeListReadTime(readFile);
                Assert.Equal(readAt, Core.GetNoticeList(readFile, 10, 1).Single(n => n.NoticeSeq == 32).ReadDateTime);

                Assert.Equal("NOT_FOUND", Refused(() => Core.GetNoticeDetail(new Notice { NoticeSeq = 99 })).Code);
            }
            finally
            {
                File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, readFile));
            }

            // The seeded shop has a single main-top advertisement, number 7.
            Core.AdvertiseClick(Core.ShopInfo.Advertise.MainTopList.Single());
            Assert.Equal("7", (string)Server.Store["advertiseClicks"].Single()["advertiseSeq"]);
        }

        [Fact]
        public void Messages_are_listed_sent_and_rooms_marked_read_or_created()
        {
            var rooms = Core.GetChttingRoomList();
            var company = rooms[0];
            Assert.Equal("한빛배달대행 (소속 회사)", company.ChattingRoomUserName);
            Assert.Equal(1, company.ChattingRoomUserReadCount);

            Core.GetChttingRoomMessage(company);
            Assert.Equal("3월 관리비가 출금되었습니다.", company.ChattingRoomMessage);
            Core.SendMessage(company, "확인했습니다.", null);
            // Paging is reset so the next read starts again and includes the message just sent.
            company.NowCurPage = 0;
            Core.GetChttingRoomMessage(company);
            var mine = company.MessageList.Last();
            Assert.Equal("확인했습니다.", mine.ChattingRoomMessage);
            Assert.True(mine.IsMyChat);

            Core.SetChattingRoomRead(company);
            // Only the company room is marked read; the other room keeps its one unread.
            Assert.Equal(new[] { 0, 1 }, Core.GetChttingRoomList().Select(r => r.ChattingRoomUserReadCount));
            Core.SetAllChattingRoomRead();
            Assert.All(Core.GetChttingRoomList(), r => Assert.Equal(0, r.ChattingRoomUserReadCount));

            Core.CreateChttingRoom("R502");
            Assert.Contains(Core.GetChttingRoomList(), r => r.ChattingRoomUserName == "정기사");
            // A second room with the same user is refused.
            Assert.Equal("DUPLICATE_ROOM", Refused(() => Core.CreateChttingRoom("R502")).Code);
        }

        /// <summary>As the messages page asks when its list is scrolled to the top (MessageMainVM itself needs WPF's Application under Mono).</summary>
        [Fact]
        public void A_rooms_older_messages_come_thirty_at_a_time_above_the_shown_ones_until_the_first()
        {
            var rider = Core.GetChttingRoomList().Single(r => r.ChattingRoomUserIdx == "R501");
            // Date header rows are left out, so only real messages are counted.
            Func<string[]> shown = () => rider.MessageList.Where(m => !m.IsDateTimeDate).Select(m => m.ChattingRoomMessage).ToArray();
            // The rider's room holds 33 messages. The first call brings the newest 30, ending with
            // the latest.
            Core.GetChttingRoomMessage(rider, 30);
            Assert.Equal(30, shown().Length);
            Assert.Equal("5분 뒤 도착합니다.", shown().Last());

            // The second call puts the remaining three, the oldest, above the shown ones.
            Core.GetChttingRoomMessage(rider, 30);
            Assert.Equal(new[] { "픽업 도착했습니다.", "조금만 기다려 주세요.", "네." }, shown().Take(3));
            Assert.Equal(33, shown().Length);
            // The end flag is set only by a call that finds nothing older; the third call then
            // adds nothing.
            Assert.False(rider.IsBeforeMessageEnd);
            // One date header a day, above that day's first message.
            Assert.Equal(rider.MessageList.Where(m => !m.IsDateTimeDate).Select(m => m.ChattingRoomMessageRegDatetime.Date).Distinct(),
                rider.MessageList.Where(m => m.IsDateTimeDate).Select(m => m.ChattingRoomMessageRegDatetime.Date));
            Assert.True(rider.MessageList[0].IsDateTimeDate);

            Core.GetChttingRoomMessage(rider, 30);
            Assert.True(rider.IsBeforeMessageEnd);
            Assert.Equal(33, shown().Length);
        }

        [Fact]
        public void Update_history_lists_running_shop_versions_and_a_log_upload_is_stored()
        {
            Assert.Equal(new[] { "1.1.0" }, Core.GetUpdateHistoryList().Select(u => u.ClientVersion));

            string log = Path.Combine(Path.GetTempPath(), "QualaTix20250310.log");
            File.WriteAllText(log, "2025-03-10 12:00:00 [Info] 로그인\r\n");
            try
            {
                Core.UploadLogFile(new FileInfo(log), new DateTime(2025, 3, 10), "00-11-22-33-44-55");
                var stored = Server.Store["uploadedLogs"].Single();
                // The date goes as yyyyMMdd, so 2025-03-10 becomes "20250310".
                Assert.Equal(new[] { "QualaTix20250310.log", "20250310", "00-11-22-33-44-55", "2025-03-10 12:00:00 [Info] 로그인\r\n" },
                    new[] { (string)stored["fileName"], (string)stored["date"], (string)stored["macAddress"], (string)stored["content"] });

                // A refused upload is only logged.
                Server.ExpireTokens();
                // With expired tokens the upload is refused. UploadLogFile does not throw, and
                // nothing more is stored.
                Core.UploadLogFile(new FileInfo(log), new DateTime(2025, 3, 10), "00-11-22-33-44-55");
                Assert.Single(Server.Store["uploadedLogs"]);
            }
            finally
            {
                File.Delete(log);
            }
        }
    }
}
