namespace QualaTix.Models
{
    /// <summary>
    /// 채팅 메시지 타입
    /// </summary>
    public enum ChattingMessageType
    {
        /// <summary>
        /// Single-letter names, likely sent as their text, so renaming them breaks matching.
        /// </summary>
        M, // Message 
        F, // File
        I, // Informations
    }
}
