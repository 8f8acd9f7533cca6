using System;

namespace QualaTix.Common
{
    /// <summary>
    /// REST API가 성공이 아닌 결과 코드를 돌려줄 때 발생하는 예외입니다.
    /// </summary>
    public class RestApiException : Exception
    {
        public RestApiException(string code, string message) : base(message)
        {
            Code = code;
        }

        /// <summary>
        /// API 결과 코드 (예: NON_TARGET)
        /// </summary>
        public string Code { get; }
    }

    /// <summary>
    /// 인증 토큰이 만료되었거나 거부되었을 때 발생하는 예외입니다.
    /// </summary>
    public class RestApiRefreshException : RestApiException
    {
        /// <summary>
        /// Derives from RestApiException, so a catch for RestApiException also takes this one
        /// unless a catch for this type comes first.
        /// </summary>
        public RestApiRefreshException(string code, string message) : base(code, message)
        {
        }
    }
}
