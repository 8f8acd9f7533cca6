using System;

namespace QualaTix.Models
{
    /// <summary>
    /// Client update history entry returned from the server.
    /// </summary>
    public class UpdateHistoryData
    {
        #region 프로퍼티
        /// <summary>
        /// 클라이언트 버전 정보 시퀀스
        /// </summary>
        public Int64 ClientVersionSeq { get; set; }

        /// <summary>
        /// 버전 유형
        /// </summary>
        public String ClientVersionType { get; set; }

        /// <summary>
        /// 버전 버전별 설명 문구
        /// </summary>
        public String ClientVersionMemo { get; set; }

        /// <summary>
        /// 버전 정보
        /// </summary>
        public String ClientVersion { get; set; }

        /// <summary>
        /// 상태(Normal:일반, Forced:강제)
        /// </summary>
        public String ClientVersionState { get; set; }

        /// <summary>
        /// 업데이트 파일 URL
        /// </summary>
        public String ClientVersionUpdateUrl { get; set; }

        /// <summary>
        /// 등록자
        /// </summary>
        public String ClientVersionRegIdx { get; set; }

        /// <summary>
        /// 등록일자
        /// </summary>
        public DateTime ClientVersionRegDatetime { get; set; }

        /// <summary>
        /// 수정일자
        /// </summary>
        public DateTime ClientVersionUptDatetime { get; set; }

        /// <summary>
        /// 최종 수정자
        /// </summary>
        public String ClientVersionLastModifier { get; set; }
        #endregion

        /// <summary>
        /// Relative age of the registration time. The result is recomputed from DateTime.Now on
        /// every read.
        /// </summary>
        public String ElapsedTimeString
        {
            get
            {
                String ElapsedTimeString;
                // Truncates to whole minutes, so 59.9 minutes becomes 59.
                int elapsedMinute = (int)(DateTime.Now - this.ClientVersionRegDatetime).TotalMinutes;
                // A future registration time, for example from clock skew, gives a negative value.
                // Up to 120 shows minutes, e.g. "90분 전". Below 1440 shows whole hours, e.g. 150
                // minutes gives "2시간 전". Beyond that shows days, e.g. 3000 minutes gives "2일 전".
                if (elapsedMinute < 0)
                    ElapsedTimeString = "방금 전";
                else if (elapsedMinute <= 120)
                    ElapsedTimeString = String.Format("{0}분 전", elapsedMinute);
                else if (elapsedMinute < 24 * 60)
                    ElapsedTimeString = String.Format("{0}시간 전", elapsedMinute / 60);
                else
                    ElapsedTimeString = String.Format("{0}일 전", elapsedMinute / 60 / 24);
                return ElapsedTimeString;
            }
        }
    }
}
