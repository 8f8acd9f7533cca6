using System;
using System.Collections.Generic;

namespace QualaTix.ViewModels
{
    /// <summary>
    /// Matches search text against Hangul syllables using initial consonants.
    /// </summary>
    public class StringHelper
    {
        // 초성검색에 대한 정보를 담고 있는 클래스
        private class ChosungClass
        {
            /// <summary>
            /// Code is the first syllable value of Chosung's block. In the list below, consecutive
            /// codes differ by 588 (44620 - 44032), so each entry spans one initial's syllables.
            /// The ' ' entry at 55204 serves only as the upper bound of the ㅎ block, because
            /// IsContainsChosung handles a space before any lookup.
            /// </summary>
            public ChosungClass(char chosung, int code)
            {
                Chosung = chosung;
                Code = code;
            }

            public char Chosung { get; private set; }
            public int Code { get; private set; }
        }

        // 초성검색에 대한 정보를 담고 있는 리스트
        private static List<ChosungClass> _chosungList = 
            new List<ChosungClass>{
                    new ChosungClass('ㄱ', 44032),
                    new ChosungClass('ㄲ', 44620),
                    new ChosungClass('ㄴ', 45208),
                    new ChosungClass('ㄷ', 45796),
                    new ChosungClass('ㄸ', 46384),
                    new ChosungClass('ㄹ', 46972),
                    new ChosungClass('ㅁ', 47560),
                    new ChosungClass('ㅂ', 48148),
                    new ChosungClass('ㅃ', 48736),
                    new ChosungClass('ㅅ', 49324),
                    new ChosungClass('ㅆ', 49912),
                    new ChosungClass('ㅇ', 50500),
                    new ChosungClass('ㅈ', 51088),
                    new ChosungClass('ㅉ', 51676),
                    new ChosungClass('ㅊ', 52264),
                    new ChosungClass('ㅋ', 52852),
                    new ChosungClass('ㅌ', 53440),
                    new ChosungClass('ㅍ', 54028),
                    new ChosungClass('ㅎ', 54616),
                    new ChosungClass(' ', 55204)
            };

        /// <summary>
        /// 주어진 문자로만 이루어진 문자열인지 확인
        /// </summary>
        /// <param name="value">초성으로만 이루어져 있는지 확인해야할 문자열</param>
        /// <returns></returns>
        public static bool IsChosungOnly(string value)
        {
            // Null or empty input counts as not initials-only, so callers need no null check of
            // their own.
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            int len = 0;
            // Compound final consonants are split into two initials before the check, so "ㄳ"
            // passes as "ㄱㅅ".
            string str = ConverterRawChosung(value);
            char c;
            for (int i = 0; i < str.Length; i++)
            {
                c = str[i];
                // 12593 to 12622 is the range of compatibility jamo from ㄱ to ㅎ. The 'z' range
                // holds only the letter 'z', so other lowercase letters and digits fail the check.
                if (c == ' '
                    || ('z' <= c && c <= 'z')
                    || ('A' <= c && c <= 'Z')
                    || 12593 <= c && c <= 12622
                    )
                {
                    len++;
                }
                else
                {
                    return false;
                }
            }

            // This is false only when the converted string is empty.
            return len != 0;
        }

        // 겹받침
        private static string ConverterRawChosung(string value)
        {
            // Every occurrence of each compound final becomes its two plain initials. The
            // replacements produce only plain jamo, so no later step can form a compound again and
            // the order of these steps does not matter.
            if (value.Contains("ㄳ"))
            {
                value = value.Replace("ㄳ", "ㄱㅅ");
            }
            if (value.Contains("ㄵ"))
            {
                value = value.Replace("ㄵ", "ㄴㅈ");
            }
            if (value.Contains("ㄶ"))
            {
                value = value.Replace("ㄶ", "ㄴㅎ");
            }
            if (value.Contains("ㄺ"))
            {
                value = value.Replace("ㄺ", "ㄹㄱ");
            }
            if (value.Contains("ㄻ"))
            {
                value = value.Replace("ㄻ", "ㄹㅁ");
            }
            if (value.Contains("ㄼ"))
            {
                value = value.Replace("ㄼ", "ㄹㅂ");
            }
            if (value.Contains("ㄾ"))
            {
                value = value.Replace("ㄾ", "ㄹㅌ");
            }
            if (value.Contains("ㄿ"))
            {
                value = value.Replace("ㄿ", "ㄹㅍ");
            }
            if (value.Contains("ㅀ"))
            {
                value = value.Replace("ㅀ", "ㄹㅎ");
            }
            if (value.Contains("ㅄ"))
            {
                value = value.Replace("ㅄ", "ㅂㅅ");
            }

            // Input without compound finals comes back unchanged; with them, the result is longer
            // than the input.
            return value;
        }

        /// <summary>
        /// Target의 첫단어가 초성을 포함하는 문자열일 경우 True를 리턴
        /// </summary>
        /// <param name="target">value를 초성으로 검사할 문자열</param>
        /// <param name="chosung">초성</param>
        /// <returns></returns>
        public static bool IsFristWordContainsChosung(string target, char chosung)
        {
            // A null or empty target has no first character and never matches.
            if (string.IsNullOrEmpty(target))
            {
                return false;
            }
            // Only the first character is tested; the rest of target is ignored.
            return IsContainsChosung(target[0], chosung);
        }

        /// <summary>
        /// Target의 첫 글자가 한글 음절이 아니거나 Target이 비어 있을 경우 True를 리턴
        /// </summary>
        /// <param name="target">첫 글자를 검사할 문자열</param>
        /// <returns></returns>
        public static bool IsFristWordUnKorean(string target)
        {
            // A null or empty target counts as un-Korean. Otherwise only precomposed syllables
            // from 44032 to 55203 count as Korean, so a lone jamo such as ㄱ or a Latin letter
            // returns true.
            if (string.IsNullOrEmpty(target))
            {
                return true;
            }
            // 처음에 시작이 한글로만 이루어져 있지 않는 것만 출력
            // 현재 여기서는 특수기호(?, !, ^, *, 등)은 예외처리 하지 않았다. 한국어 검색이 힘든고로
            return 55204 <= target[0] || target[0] < 44032;
        }

        // 주어진 값이 Target에 포함되있는지 여부를(단모음과 초성에 대해 매칭)
        public static bool IsContainsStringOrChosung(string target, string value)
        {
            // A null or empty target or value never matches, even when both are empty.
            if (string.IsNullOrEmpty(target))
            {
                return false;
            }
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            // 단순 문자 비교
            if (value.Length < 2 || !IsChosungOnly(value))
            {
                // A one-character value always takes this path, so "ㄱ" matches only a literal ㄱ in
                // target and not 가. string.Contains here compares ordinally and is case-sensitive.
                return target.Contains(value);
            }

            int i;
            int j = 0;
            char entryName;
            // Matching restarts on a miss: if the character fits the first initial, j becomes 1,
            // otherwise 0. For "ㄱㄴ" against "가가나", the second 가 sets j to 1 and 나 completes the
            // match.
            string targetClone = target;

            // 초성끼리 연속으로 비교
            for (i = 0; i < targetClone.Length; i++)
            {
                entryName = targetClone[i];
                // j is the index of the next initial in value still to match. Matches must fall on
                // consecutive characters of target, so "ㄱㄴ" finds "가나" but not "가x나".
                if (IsContainsChosung(entryName, value[j]))
                {
                    j++;
                    if (value.Length == j)
                    {
                        return true;
                    }
                }
                else if (IsContainsChosung(entryName, value[0]))
                {
                    j = 1;
                }
                else
                {
                    j = 0;
                }
            }

            // Reaching the end of target with only part of value matched returns false.
            return false;
        }

        /// <summary>
        /// True if target is a syllable starting with chosung. A space matches only a space.
        /// </summary>
        public static bool IsContainsChosung(char target, char chosung)
        {
            if (chosung != ' ')
            {
                int s;
                int e = 0;
                int f = 0;

                // 숫자와 알파벳이 아닐 경우 초성 목록에서 위치를 찾는다
                if ((chosung < '0' || '9' < chosung)
                    && (chosung < 'A' || 'Z' < chosung)
                    && (chosung < 'z' || 'z' < chosung))
                {
                    // f is the number of list entries the range covers, so the upper bound is
                    // entry e + f.
                    f = 1;
                    // The loop does not stop at a match; each initial appears once in the list, so
                    // e ends as that entry's index.
                    for (s = 0; s < _chosungList.Count; s++)
                    {
                        if (_chosungList[s].Chosung == chosung)
                        {
                            e = s;
                        }
                    }
                }

                // 된소리가 있는 초성은 된소리 범위까지 포함
                switch (chosung)
                {
                    case 'ㄱ':
                    case 'ㄷ':
                    case 'ㅂ':
                    case 'ㅅ':
                    case 'ㅈ':
                        // Plain consonants also cover their tense pair, so 'ㄱ' matches 44032 to
                        // 45207, which includes ㄲ.
                        f = 2;
                        break;
                }

                // Digits and letters match only the same character; a chosung not found in the
                // list falls back to 'ㄱ'.
                if (f == 0)
                {
                    return target == chosung;
                }
                // The range is half-open, from Code[e] up to but not including Code[e + f]. For
                // 'ㅎ' (index 18, f = 1) the bound is the ' ' entry, 55204. For 'ㅈ' (index 12, f =
                // 2) it is ㅊ at 52264, so 'ㅈ' covers ㅉ too. The largest e + f is 19, the last
                // index of the list.
                if (_chosungList[e].Code <= target)
                {
                    return target < _chosungList[e + f].Code;
                }

                return false;
            }
            return target == chosung;
        }
    }
}
