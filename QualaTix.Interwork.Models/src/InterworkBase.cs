/*
 * Serves as a base for connections that notify a host about orders, receipt orders, an order
 * callback, state changes, log messages and connection state, which derived or outside code raises
 * through the public Fire methods. Each event keeps its handlers in a private delegate field, and
 * its add and remove accessors update that field without locks so concurrent subscriptions are not
 * lost. The IsConnected setter raises the connection event on every assignment. Dispose reports
 * disconnection first and then drops every subscriber, so later Fire calls reach no handler unless
 * new ones subscribe.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using QualaTix.Models;
namespace QualaTix.Interwork.Models
{
    /// <summary>연동 기본</summary>
    public class InterworkBase
        : IDisposable
    {

        #region " ▶ 공용 상수 "
        /// <summary>시리얼 통신 지연 시간</summary>
        public const int SERIAL_TIMEOUT = 5000;

        #endregion
        #region " ▶ 인스턴스 변수 "
        /// <summary>연동 상태</summary>
        private bool _IsConnected = false;

        /// <summary>주문 입력 이벤트</summary>
        private InterworkOrderEventHandler m_OnInterworkOrderReceive;

        /// <summary>영수증 주문 입력 이벤트</summary>
        private InterworkReceiptOrderEventHandler m_OnInterworkReceiptOrderReceive;

        /// <summary>주문 입력 이후 솔루션 처리 후 진행할 이벤트</summary>
        private InterworkOrderCallbackEventHandler m_InterworkOrderCallbackEventHandler;

        /// <summary>주문 상태 변경 이벤트</summary>
        private InterworkOrderStateChangeEventHandler m_OnInterworkOrderStateChange;

        /// <summary>연동 Log 이벤트</summary>
        private InterworkMessageEventHandler m_OnInterworkLog;

        /// <summary>연동 상태 변경 이벤트</summary>
        private ConnectionChangeEventHandler m_OnConnectionChange;

        #endregion
        #region " ▶ 속성 "
        /// <summary>
        /// 연동 상태
        /// <para> true : 연동중, false : 연동되지 않은</para>
        /// </summary>
        public bool IsConnected
        {
            // Raises OnConnectionChange with the new value on every assignment, even when it
            // equals the current one, so setting false twice notifies twice.
            set
            {
                // The field is written before the event fires, so a handler that reads IsConnected
                // sees the new value.
                _IsConnected = value;

                // 이벤트 발생
                if (this.m_OnConnectionChange != null)
                {
                    m_OnConnectionChange(this, value);
                }
            }
            get
            {
                return _IsConnected;
            }
        }

        /// <summary>연동 유형</summary>
        public InterworkType InterworkType { get; protected set; }

        #endregion
        #region " ▶ 이벤트 관련 메서드 "
        /// <summary>주문 입력 이벤트</summary>
        public event InterworkOrderEventHandler OnInterworkOrderReceive
        {
            // Lock-free subscribe: take a snapshot of the field, build the combined delegate and
            // publish it with CompareExchange only if the field still holds the snapshot; if
            // another thread changed it in between, the loop retries from that newer value.
            add
            {
                InterworkOrderEventHandler handler = this.m_OnInterworkOrderReceive;
                InterworkOrderEventHandler handler2;
                do
                {
                    handler2 = handler;
                    InterworkOrderEventHandler value2 = (InterworkOrderEventHandler)Delegate.Combine(handler2, value);
                    // CompareExchange returns what the field held before the call; when that
                    // equals handler2 the swap took effect and the loop ends.
                    handler = Interlocked.CompareExchange(ref m_OnInterworkOrderReceive, value2, handler2);
                } while ((object)handler != handler2);
            }
            // Uses the same retry loop with Delegate.Remove; removing a handler that was never
            // added leaves the list unchanged, and removing the last one leaves null, which the
            // Fire methods treat as no subscribers.
            remove
            {
                InterworkOrderEventHandler handler = this.m_OnInterworkOrderReceive;
                InterworkOrderEventHandler handler2;
                do
                {
                    handler2 = handler;
                    InterworkOrderEventHandler value2 = (InterworkOrderEventHandler)Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange(ref m_OnInterworkOrderReceive, value2, handler2);
                } while ((object)handler != handler2);
            }
        }

        /// <summary>영수증 주문 입력 이벤트</summary>
        public event InterworkReceiptOrderEventHandler OnInterworkReceiptOrderReceive
        {
            // Applies the same compare-and-swap loop as OnInterworkOrderReceive to the
            // receipt-order field.
            add
            {
                InterworkReceiptOrderEventHandler handler = this.m_OnInterworkReceiptOrderReceive;
                InterworkReceiptOrderEventHandler handler2;
                do
                {
                    handler2 = handler;
                    InterworkReceiptOrderEventHandler value2 = (InterworkReceiptOrderEventHandler)Delegate.Combine(handler2, value);
                    handler = Interlocked.CompareExchange(ref m_OnInterworkReceiptOrderReceive, value2, handler2);
                } while ((object)handler != handler2);
            }
            remove
            {
                InterworkReceiptOrderEventHandler handler = this.m_OnInterworkReceiptOrderReceive;
                InterworkReceiptOrderEventHandler handler2;
                do
                {
                    handler2 = handler;
                    InterworkReceiptOrderEventHandler value2 = (InterworkReceiptOrderEventHandler)Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange(ref m_OnInterworkReceiptOrderReceive, value2, handler2);
                } while ((object)handler != handler2);
            }
        }

        /// <summary>주문 입력 이후 솔루션 처리 후 진행할 이벤트</summary>
        public event InterworkOrderCallbackEventHandler OnInterworkOrderReceiveCallback
        {
            // Uses the same loop for the callback field; because this delegate returns bool,
            // stacking several handlers means only the last one's result reaches
            // FireOnInterworkOrderReceiveCallback.
            add
            {
                InterworkOrderCallbackEventHandler handler = this.m_InterworkOrderCallbackEventHandler;
                InterworkOrderCallbackEventHandler handler2;
                do
                {
                    handler2 = handler;
                    InterworkOrderCallbackEventHandler value2 = (InterworkOrderCallbackEventHandler)Delegate.Combine(handler2, value);
                    handler = Interlocked.CompareExchange(ref m_InterworkOrderCallbackEventHandler, value2, handler2);
                } while ((object)handler != handler2);
            }
            remove
            {
                InterworkOrderCallbackEventHandler handler = this.m_InterworkOrderCallbackEventHandler;
                InterworkOrderCallbackEventHandler handler2;
                do
                {
                    handler2 = handler;
                    InterworkOrderCallbackEventHandler value2 = (InterworkOrderCallbackEventHandler)Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange(ref m_InterworkOrderCallbackEventHandler, value2, handler2);
                } while ((object)handler != handler2);
            }
        }

        /// <summary>주문 상태 변경 이벤트</summary>
        public event InterworkOrderStateChangeEventHandler OnInterworkOrderStateChange
        {
            // Uses the same compare-and-swap subscribe loop for state-change handlers.
            add
            {
                InterworkOrderStateChangeEventHandler handler = this.m_OnInterworkOrderStateChange;
                InterworkOrderStateChangeEventHandler handler2;
                do
                {
                    handler2 = handler;
                    InterworkOrderStateChangeEventHandler value2 = (InterworkOrderStateChangeEventHandler)Delegate.Combine(handler2, value);
                    handler = Interlocked.CompareExchange(ref m_OnInterworkOrderStateChange, value2, handler2);
                } while ((object)handler != handler2);
            }
            remove
            {
                InterworkOrderStateChangeEventHandler handler = this.m_OnInterworkOrderStateChange;
                InterworkOrderStateChangeEventHandler handler2;
                do
                {
                    handler2 = handler;
                    InterworkOrderStateChangeEventHandler value2 = (InterworkOrderStateChangeEventHandler)Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange(ref m_OnInterworkOrderStateChange, value2, handler2);
                } while ((object)handler != handler2);
            }
        }

        /// <summary>연동 Log 이벤트</summary>
        public event InterworkMessageEventHandler OnInterworkLog
        {
            // Uses the same loop for log handlers, which both FireOnInterworkLog overloads invoke.
            add
            {
                InterworkMessageEventHandler handler = this.m_OnInterworkLog;
                InterworkMessageEventHandler handler2;
                do
                {
                    handler2 = handler;
                    InterworkMessageEventHandler value2 = (InterworkMessageEventHandler)Delegate.Combine(handler2, value);
                    handler = Interlocked.CompareExchange(ref m_OnInterworkLog, value2, handler2);
                } while ((object)handler != handler2);
            }
            remove
            {
                InterworkMessageEventHandler handler = this.m_OnInterworkLog;
                InterworkMessageEventHandler handler2;
                do
                {
                    handler2 = handler;
                    InterworkMessageEventHandler value2 = (InterworkMessageEventHandler)Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange(ref m_OnInterworkLog, value2, handler2);
                } while ((object)handler != handler2);
            }
        }

        /// <summary>연동 상태 변경 이벤트</summary>
        public event ConnectionChangeEventHandler OnConnectionChange
        {
            // Uses the same loop for connection handlers, which the IsConnected setter and Dispose
            // trigger.
            add
            {
                ConnectionChangeEventHandler handler = this.m_OnConnectionChange;
                ConnectionChangeEventHandler handler2;
                do
                {
                    handler2 = handler;
                    ConnectionChangeEventHandler value2 = (ConnectionChangeEventHandler)Delegate.Combine(handler2, value);
                    handler = Interlocked.CompareExchange(ref m_OnConnectionChange, value2, handler2);
                } while ((object)handler != handler2);
            }
            remove
            {
                ConnectionChangeEventHandler handler = this.m_OnConnectionChange;
                ConnectionChangeEventHandler handler2;
                do
                {
                    handler2 = handler;
                    ConnectionChangeEventHandler value2 = (ConnectionChangeEventHandler)Delegate.Remove(handler2, value);
                    handler = Interlocked.CompareExchange(ref m_OnConnectionChange, value2, handler2);
                } while ((object)handler != handler2);
            }
        }
        #endregion
        #region " ▶ 인터페이스 발동 메서드 "
        /// <summary>
        /// 주문 입력시 스레드에서 이벤트 발동메서드
        /// <para></para>
        /// <para>사업자 접수 주문의 경우 solConfig.InterworkType == InterworkType.CID_TCP_TELECOM 일 때</para>
        /// <para>orderAccessPathList는 null 값으로 전달된다.</para>
        /// </summary>
        /// <param name="orderAccessPathList">사업자 접수 주문의 경로 정보 리스트</param>
        /// <param name="receiveString">수신된 문자열</param>
        /// <param name="serialData">CI-D에서 수신된 시리얼 포트 Data</param>
        public void FireOnInterworkReceiptOrderReceive(List<CommonCode> orderAccessPathList, string receiveString, byte[] serialData)
        {
            // Does nothing when no handler is attached; orderAccessPathList, receiveString and
            // serialData are passed through unchecked, so null values reach handlers as null.
            if (this.m_OnInterworkReceiptOrderReceive != null)
            {
                this.m_OnInterworkReceiptOrderReceive(this, orderAccessPathList, receiveString, serialData);
            }
        }

        /// <summary>
        /// 주문 입력시 스레드에서 이벤트 발동메서드
        /// <para></para>
        /// </summary>
        /// <param name="orderInfo">주문 정보</param>
        public void FireOnInterworkOrderReceive(OrderInfo orderInfo)
        {
            if (this.m_OnInterworkOrderReceive != null)
            {
                // Handlers run synchronously on the calling thread in subscription order; an
                // exception from one stops the rest and propagates to the caller.
                this.m_OnInterworkOrderReceive(this, orderInfo);
            }
        }

        /// <summary>
        /// 주문 입력시 스레드에서 이벤트 발동메서드
        /// <para></para>
        /// <para>return : 솔루션 처리 성공여부 (성공, 취소 시 배달 시간대 이후 접수로 넘어간다.)</para>
        /// </summary>
        /// <param name="orderInfo">주문 정보</param>
        public bool FireOnInterworkOrderReceiveCallback(OrderInfo orderInfo)
        {
            // With no handler the result is false, the same value a handler returns to report
            // failure.
            if (this.m_InterworkOrderCallbackEventHandler != null)
            {
                // For a multicast delegate every handler runs in order and the value returned is
                // the last handler's.
                return this.m_InterworkOrderCallbackEventHandler(this, orderInfo);
            }

            return false;
        }

        /// <summary>
        /// 주문 상태 변경시 스레드에서 이벤트 발동메서드
        /// </summary>
        /// <param name="orderInfo">주문 정보</param>
        /// <param name="orderState">주문 상태</param>
        public void FireOnInterworkOrderStateChange(OrderInfo orderInfo, OrderState orderState)
        {
            // 이벤트 발생
            if (this.m_OnInterworkOrderStateChange != null)
            {
                // Forwards orderInfo and orderState unchanged; no comparison with an earlier state
                // is made here.
                this.m_OnInterworkOrderStateChange(this, orderInfo, orderState);
            }
        }

        /// <summary>
        /// Log 출력 이벤트 메서드
        /// </summary>
        /// <param name="logLevel">Log 상태</param>
        /// <param name="message">Log Message</param>
        public void FireOnInterworkLog(LogLevel logLevel, string message)
        {
            // 이벤트 발생
            if (this.m_OnInterworkLog != null)
            {
                // Passes the message verbatim, so braces in it are not treated as format
                // placeholders.
                this.m_OnInterworkLog(this, logLevel, message);
            }
        }

        /// <summary>
        /// Log 출력 이벤트 메서드
        /// </summary>
        /// <param name="logLevel">Log 상태</param>
        /// <param name="message">Log Message</param>
        /// <param name="args">선택적 args 배열</param>
        public void FireOnInterworkLog(LogLevel logLevel, string message, params object[] args)
        {
            // 이벤트 발생
            if (this.m_OnInterworkLog != null)
            {
                // Formats only when a handler is attached and at least one argument is supplied;
                // for example ("Order {0}", 12) sends "Order 12", while a null or empty args array
                // sends the message unformatted. A placeholder index beyond the supplied arguments
                // makes string.Format throw FormatException.
                this.m_OnInterworkLog(this, logLevel, (args != null && 0 < args.Count()) ? string.Format(message, args) : message);
            }
        }
        #endregion

        #region " ▶ IDisposable 멤버 "
        /// <summary>
        /// 해제
        /// </summary>
        public virtual void Dispose()
        {
            // Runs first, while the connection handlers are still attached, so subscribers get a
            // final false notification before they are dropped.
            this.IsConnected = false;

            // Clearing the fields directly skips the remove accessors, and any Fire call after
            // this finds null and does nothing.
            this.m_OnInterworkOrderReceive = null;
            this.m_OnInterworkReceiptOrderReceive = null;
            this.m_InterworkOrderCallbackEventHandler = null;
            this.m_OnInterworkOrderStateChange = null;
            this.m_OnInterworkLog = null;

            // Cleared last because the IsConnected assignment above still needs it.
            this.m_OnConnectionChange = null;
        }

        #endregion
    }
}
