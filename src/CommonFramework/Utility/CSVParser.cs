/*
 * Turns CSV text into a dictionary of typed rows. Line endings are unified and the header line is
 * skipped. Each later line is cut into cells by the quote-aware splitters, and each cell is
 * converted and written by position into a new T through reflection: fields in ParseCSV,
 * properties in ParseCSV_2. The values of members marked as keys are joined into the row's
 * dictionary key. A conversion failure logs the row and cell and ends the parse, returning only
 * the rows completed before it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System;
using System.Text;
using System.Globalization;

namespace CommonFramework
{
    public class CSVParser : ClassSingleton<CSVParser>
    {
        /// <summary>
        /// 유닉스 줄바꿈
        /// </summary>
        const string UNIX_DELIMITER = "\n";
        /// <summary>
        /// 윈도우 줄바꿈
        /// </summary>
        const string WINDOWS_DELIMITER = "\r\n";
        /// <summary>
        /// 맥 줄바꿈
        /// </summary>
        const string MAC_DELIMITER = "\r";

        /// <summary>
        /// Cells are matched to public instance fields only by their position in the array
        /// GetFields returns; the column names in the header are never read.
        /// </summary>
        public Dictionary<string, T> ParseCSV<T>(string csvText) where T : new()
        {
            // Logs the whole input text on every call.
            Debug.Log("(F> ParseCSV() : " + csvText);
            Dictionary<string, T> dic = new Dictionary<string, T>();

            string combineLF = csvText;

            // CRLF must be collapsed before lone CR is replaced; otherwise each CRLF would turn
            // into two LFs and leave an empty line between rows.
            if (combineLF.Contains(WINDOWS_DELIMITER))
            {
                combineLF = combineLF.Replace(WINDOWS_DELIMITER, UNIX_DELIMITER);
            }

            if (combineLF.Contains(MAC_DELIMITER))
            {
                combineLF = combineLF.Replace(MAC_DELIMITER, UNIX_DELIMITER);
            }

            // Trim drops leading and trailing blank lines, so the split yields no empty last row;
            // blank lines in the middle still become rows.
            var lines = combineLF.Trim().Split(UNIX_DELIMITER.ToCharArray());

            // 첫번째 파트는 컬럼명이므로,
            for (int row = 1; row < lines.Length; ++row)
            {
                var splitStrList = GetSplitedStringList(lines[row]);
                T t = new T();

                // A row must not have more cells than T has public fields, because
                // fieldInfos[column] is read outside the try. Fields past the last cell, and
                // fields marked to be ignored, keep the values new T() gave them.
                FieldInfo[] fieldInfos = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);
                StringBuilder sb = new StringBuilder();

                for (int column = 0; column < splitStrList.Count; ++column)
                {
                    // The trimmed cell is what both the conversion and the key use.
                    splitStrList[column] = splitStrList[column].Trim();
                    Type type = fieldInfos[column].FieldType;

                    // 무시하는 필드 속성
                    if (Attribute.GetCustomAttribute(fieldInfos[column], typeof(CSVColumnIgnoreField)) == null)
                    {
                        // Any exception inside this block, from parsing or from SetValue, is
                        // caught below and stops the whole parse.
                        try
                        {
                            if (type.IsArray)
                            {
                                Type elementType = type.GetElementType();

                                // For example, "[1, 2, 3]" for an int[] field becomes {1, 2, 3}; a
                                // cell that is empty or holds only brackets gives a null array.
                                var arrayDataList = GetArrayData(splitStrList[column]);
                                Array arrayList = null;

                                if (arrayDataList != null)
                                {
                                    arrayList = Array.CreateInstance(elementType, arrayDataList.Count);

                                    // 타입별로 정리해주자
                                    for (int i = 0; i < arrayList.Length; ++i)
                                    {
                                        // Enum elements parse by name or number, int with
                                        // int.Parse, float with the invariant culture, and bool
                                        // from true or false text in any case.
                                        if (elementType.IsEnum)
                                        {
                                            arrayList.SetValue(Enum.Parse(elementType, arrayDataList[i]), i);
                                        }
                                        else if (elementType == typeof(int))
                                        {
                                            arrayList.SetValue(int.Parse(arrayDataList[i]), i);
                                        }
                                        else if (elementType == typeof(float))
                                        {
                                            arrayList.SetValue(float.Parse(arrayDataList[i], CultureInfo.InvariantCulture), i);
                                        }
                                        else if (elementType == typeof(bool))
                                        {
                                            arrayList.SetValue(bool.Parse(arrayDataList[i]), i);
                                        }
                                        else
                                        {
                                            // Elements of any other type get the trimmed text as
                                            // it is, so the element type must be able to hold a
                                            // string.
                                            arrayList.SetValue(arrayDataList[i], i);
                                        }
                                    }
                                }
                                // 분기처리 타입
                                fieldInfos[column].SetValue(t, arrayList);
                            }
                            else
                            {
                                if (type.IsEnum)
                                {
                                    // Enum.Parse accepts a member name with matching case or a
                                    // numeric string.
                                    object enumData = Enum.Parse(type, splitStrList[column]);
                                    // 분기처리 타입
                                    fieldInfos[column].SetValue(t, enumData);
                                }
                                else if (type == typeof(int) || type == typeof(float) || type == typeof(bool))
                                {
                                    // The invariant culture makes "1.5" parse as one and a half
                                    // whatever the device culture is; bool cells must read true or
                                    // false, in any case.
                                    fieldInfos[column].SetValue(t, Convert.ChangeType(splitStrList[column], type, CultureInfo.InvariantCulture));
                                }
                                else if (type == typeof(string))
                                {
                                    // A cell reading exactly NONE becomes an empty string, and
                                    // each backslash followed by n becomes a real line break, so
                                    // Hello\nWorld yields two lines.
                                    if (splitStrList[column].Equals("NONE"))
                                    {
                                        splitStrList[column] = string.Empty;
                                    }
                                    fieldInfos[column].SetValue(t, splitStrList[column].Replace("\\n", "\n"));
                                }
                                else
                                {
                                    // 어찌되었던 default로 해준다...
                                    fieldInfos[column].SetValue(t, splitStrList[column]);
                                }
                            }

                            // 키 속성이 있는 컬럼 값을 이어서 딕셔너리 key로 활용한다
                            if (Attribute.GetCustomAttribute(fieldInfos[column], typeof(CSVTableKeyField)) != null)
                            {
                                // Key values are appended in column order with no separator, so
                                // key fields holding 10 and 2 give the key "102".
                                sb.Append(fieldInfos[column].GetValue(t).ToString());
                            }
                        }
                        catch (Exception)
                        {
                            // 라인별로 정보찾아서 표시(줄바꿈에 걸리기도 함)
                            Debugger.Error(string.Format("[CSVParser Exception] Row[{0}] Column[{1}/{2}], But CSVData[{3}]", row, fieldInfos[column].Name, type.Name, splitStrList[column]));
                            // Returning here abandons the current row and every later one; rows
                            // already added stay in the result.
                            return dic;
                        }
                    }
                }

                // When T marks no key fields, every row gets the same empty key, so only the first
                // row is stored and each later row is reported as a duplicate.
                var uniqueKey = sb.ToString();

                // On a duplicate key the first row stays and the later one is only logged.
                if (dic.ContainsKey(uniqueKey))
                {
                    Debugger.Error(string.Format("[CSVParser Exception] Row[{0}] Key[{1}] Already Exists", row, uniqueKey));
                }
                else
                {
                    dic.Add(uniqueKey, t);
                }
            }

            return dic;
        }

        /// <summary>
        /// Follows the same flow as ParseCSV but writes to T's properties, also by position, and
        /// uses the property versions of the ignore and key attributes.
        /// </summary>
        public Dictionary<string, T> ParseCSV_2<T>(string csvText) where T : new()
        {
            Dictionary<string, T> dic = new Dictionary<string, T>();

            string combineLF = csvText;

            if (combineLF.Contains(WINDOWS_DELIMITER))
            {
                combineLF = combineLF.Replace(WINDOWS_DELIMITER, UNIX_DELIMITER);
            }

            if (combineLF.Contains(MAC_DELIMITER))
            {
                combineLF = combineLF.Replace(MAC_DELIMITER, UNIX_DELIMITER);
            }

            var lines = combineLF.Trim().Split(UNIX_DELIMITER.ToCharArray());

            // 첫번째 파트는 컬럼명이므로,
            for (int row = 1; row < lines.Length; ++row)
            {
                var splitStrList = GetSplitedStringList(lines[row]);
                T t = new T();

                // GetProperties without flags returns public static properties as well as instance
                // ones, and each one counts as a column position.
                PropertyInfo[] propertyInfos = typeof(T).GetProperties();
                StringBuilder sb = new StringBuilder();

                for (int column = 0; column < splitStrList.Count; ++column)
                {
                    splitStrList[column] = splitStrList[column].Trim();
                    Type type = propertyInfos[column].PropertyType;

                    // 무시하는 필드 속성
                    if (Attribute.GetCustomAttribute(propertyInfos[column], typeof(CSVColumnIgnoreProperty)) == null)
                    {
                        try
                        {
                            if (type.IsArray)
                            {
                                Type elementType = type.GetElementType();

                                var arrayDataList = GetArrayData(splitStrList[column]);
                                Array arrayList = null;

                                if (arrayDataList != null)
                                {
                                    arrayList = Array.CreateInstance(elementType, arrayDataList.Count);

                                    // 타입별로 정리해주자
                                    for (int i = 0; i < arrayList.Length; ++i)
                                    {
                                        if (elementType.IsEnum)
                                        {
                                            arrayList.SetValue(Enum.Parse(elementType, arrayDataList[i]), i);
                                        }
                                        else if (elementType == typeof(int))
                                        {
                                            arrayList.SetValue(int.Parse(arrayDataList[i]), i);
                                        }
                                        else if (elementType == typeof(float))
                                        {
                                            arrayList.SetValue(float.Parse(arrayDataList[i], CultureInfo.InvariantCulture), i);
                                        }
                                        else if (elementType == typeof(bool))
                                        {
                                            arrayList.SetValue(bool.Parse(arrayDataList[i]), i);
                                        }
                                        else
                                        {
                                            arrayList.SetValue(arrayDataList[i], i);
                                        }
                                    }
                                }
                                // 분기처리 타입
                                propertyInfos[column].SetValue(t, arrayList, null);
                            }
                            else
                            {
                                // Unlike ParseCSV, a property of any other non-array type is left
                                // unset here, yet its value is still appended to the key if it is
                                // marked as one.
                                if (type.IsEnum)
                                {
                                    object enumData = Enum.Parse(type, splitStrList[column]);
                                    // 분기처리 타입
                                    propertyInfos[column].SetValue(t, enumData, null);
                                }
                                else if (type == typeof(int) || type == typeof(float) || type == typeof(bool))
                                {
                                    // Converted with the invariant culture, as in ParseCSV.
                                    SetData(propertyInfos[column], t, splitStrList[column]);
                                }
                                else if (type == typeof(string))
                                {
                                    if (splitStrList[column].Equals("NONE"))
                                    {
                                        splitStrList[column] = string.Empty;
                                    }
                                    propertyInfos[column].SetValue(t, splitStrList[column].Replace("\\n", "\n"), null);
                                }
                            }

                            // 키 속성이 있는 컬럼 값을 이어서 딕셔너리 key로 활용한다
                            if (Attribute.GetCustomAttribute(propertyInfos[column], typeof(CSVTableKeyProperty)) != null)
                            {
                                sb.Append(propertyInfos[column].GetValue(t, null).ToString());
                            }
                        }
                        catch (Exception)
                        {
                            // 라인별로 정보찾아서 표시(줄바꿈에 걸리기도 함)
                            Debugger.Error(string.Format("[CSVParser Exception] Row[{0}] Column[{1}/{2}], But CSVData[{3}]", row, propertyInfos[column].Name, type.Name, splitStrList[column]));
                            // Returns the partial result in the same way as ParseCSV.
                            return dic;
                        }
                    }
                }

                var uniqueKey = sb.ToString();

                if (dic.ContainsKey(uniqueKey))
                {
                    Debugger.Error(string.Format("[CSVParser Exception] Row[{0}] Key[{1}] Already Exists", row, uniqueKey));
                }
                else
                {
                    dic.Add(uniqueKey, t);
                }
            }

            return dic;
        }

        /// <summary>
        /// Convert.ChangeType turns the text into the property's own type, so "3" becomes an int
        /// for an int property.
        /// </summary>
        void SetData<T>(PropertyInfo propertyInfo, T t, string value) where T : new()
        {
            propertyInfo.SetValue(t, Convert.ChangeType(value, propertyInfo.PropertyType, CultureInfo.InvariantCulture), null);
        }

        /// <summary>
        /// Strips every bracket, splits on commas and trims each piece, so "[a, b]" gives a and b.
        /// </summary>
        List<string> GetArrayData(string str)
        {
            str = str.Replace("[", string.Empty);
            str = str.Replace("]", string.Empty);

            // Null tells the callers to store a null array rather than an empty one.
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }

            List<string> splitStrs = new List<string>(str.Split(','));
            for (int i = 0; i < splitStrs.Count; ++i)
            {
                splitStrs[i] = splitStrs[i].Trim();
            }

            return splitStrs;
        }

        /// <summary>
        /// 컴마(,) 처리
        /// </summary>
        List<string> GetSplitedStringList(string line)
        {
            // Rebuilds cells from the pieces GetSplitedFrontString returns, dropping the empty
            // fragments a quote split leaves and removing quotes and CRs. For a,"[1,2]",b the
            // pieces are a, a lone quote, [1,2] followed by a quote, an empty piece, and b. The
            // lone quote and the empty piece after the closing quote are dropped, giving a, [1,2]
            // and b. An empty cell, such as the middle one in a,,b, is kept.
            List<string> splitStrList = new List<string>();
            List<string> frontStrList = GetSplitedFrontString(line);
            bool isQuoteEnd = false;

            // 탭, 개행 등을 체크한다
            for (int index = 0; index < frontStrList.Count; ++index)
            {
                // 쿼테이션 앞뒤에서 잘린 빈 조각만 버리고, 빈 셀은 남긴다
                bool isQuotePiece = frontStrList[index].Equals("\"") || isQuoteEnd;
                // Records that the next piece directly follows a closing quote, so an empty piece
                // there comes from the split and is not a cell.
                isQuoteEnd = frontStrList[index].EndsWith("\"") && !frontStrList[index].Equals("\"");

                frontStrList[index] = frontStrList[index].Replace("\"", string.Empty);
                // Removes any leftover CR; quotes are stripped everywhere, so a cell cannot hold a
                // literal quote.
                frontStrList[index] = frontStrList[index].Replace("\r", string.Empty);

                if (!isQuotePiece || !frontStrList[index].Equals(string.Empty))
                {
                    splitStrList.Add(frontStrList[index]);
                }
            }

            return splitStrList;
        }

        /// <summary>
        /// 컴마(,) 처리 - 앞에서부터 검색
        /// </summary>
        List<string> GetSplitedFrontString(string line)
        {
            // Splits the text up to and including the first quote on commas, so the quote becomes
            // its own piece, and hands the rest to GetSplitedBackString; the two call each other
            // until no quote remains.
            List<string> splitStrList = new List<string>();

            // 이중 쿼테이션이 있는 것은 일단 처리하지 말자
            // shop_product.csv => ke,"ko,fr,de,it,jp,tw,cn,cs,es,ru,br,in,th,vn",sg,ms,ar,tr,uk
            if (line.Contains("\""))
            {
                int quote_start_idx = line.IndexOf('"') + 1;
                string frontStr = line.Substring(0, quote_start_idx);


                splitStrList.AddRange(frontStr.Split(','));
                splitStrList.AddRange(GetSplitedBackString(line.Substring(quote_start_idx)));
            }
            else
            {
                splitStrList.AddRange(line.Split(','));
            }

            return splitStrList;
        }

        /// <summary>
        /// 컴마(,) 처리 - 뒤에서부터 검색
        /// </summary>
        List<string> GetSplitedBackString(string line)
        {
            // Takes the text up to and including the next quote as one piece with its commas kept,
            // then splits what follows with GetSplitedFrontString. With no quote left, as after an
            // unmatched opening quote, it returns nothing and the rest of the line gives no cells.
            List<string> splitStrList = new List<string>();

            // 이중 쿼테이션이 있는 것은 일단 처리하지 말자
            // shop_product.csv => ke,"ko,fr,de,it,jp,tw,cn,cs,es,ru,br,in,th,vn",sg,ms,ar,tr,uk
            if (line.Contains("\""))
            {
                int quote_start_idx = line.IndexOf('"') + 1;

                splitStrList.Add(line.Substring(0, quote_start_idx));
                splitStrList.AddRange(GetSplitedFrontString(line.Substring(quote_start_idx)));
            }

            return splitStrList;
        }

        /// <summary>
        /// 오류가 나는 경우들이 있어 처리하지 않는다
        /// </summary>
        List<string> GetSplitedStrings(string line)
        {
            List<string> splitStrList = new List<string>();

            bool left = false;
            bool right = false;
            bool both = left && right;

            int start_idx = 0;
            int i;

            string stringSplitedByComma = string.Empty;

            for (i = 0; i < line.Length; ++i)
            {
                if (line[i] == '"')
                {
                    if (!left)
                    {
                        left = true;
                    }
                    else
                    {
                        right = true;
                    }
                }

                if (line[i] == ',')
                {
                    both = left && right;

                    if ((!left && !right) || (both))
                    {
                        stringSplitedByComma = line.Substring(start_idx, i - start_idx);

                        if (both)
                        {
                            stringSplitedByComma = stringSplitedByComma.Replace("\"", string.Empty);
                        }

                        splitStrList.Add(stringSplitedByComma);
                        start_idx = i + 1;
                        left = false;
                        right = false;
                    }
                }
            }

            both = left && right;

            stringSplitedByComma = line.Substring(start_idx, line.Length - start_idx);

            if (both)
            {
                stringSplitedByComma = stringSplitedByComma.Replace("\"", string.Empty);
            }

            splitStrList.Add(stringSplitedByComma);

            return splitStrList;
        }
    }
}
