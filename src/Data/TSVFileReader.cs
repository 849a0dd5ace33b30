/*
 * Parses tab-separated text into rows of cells. It hands cells out either by row and column or
 * through a cursor that walks them in reading order. The constructor splits lines on newline,
 * optionally takes the first line as column headers, and drops blank lines. The sequential getters
 * all go through GetString(), which advances the cursor and wraps to the next row at the end of
 * each row. Callers therefore stay aligned only by reading exactly as many cells as each row
 * holds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Data
{
    public class TSVFileReader
    {
        public TSVFileReader(string text, bool hasTitleRow)
        {
            HasTitleRow = hasTitleRow;
            string[] split = text.Split('\n');

            //Some files have two newlines to represent that someone modified the file somewhere.
            //Remove dummy rows with blank data as if they don't exist.
            List<string[]> rows = new List<string[]>();

            if (split.Length > 0)
            {
                if (HasTitleRow)
                {
                    // Carriage returns are removed from the header line so that the last header
                    // name carries no trailing return character.
                    string headerRow = split[0].Replace("\r", "");

                    if (headerRow.Trim().Length != 0)
                    {
                        ColumnHeaders = headerRow.Split('\t');
                    }
                }

                int startRow = HasTitleRow ? 1 : 0;

                for (int i = startRow; i < split.Length; ++i)
                {
                    //Remove linebreaks
                    string rowString = split[i].Replace('\r', ' ');

                    // Blank lines, including ones holding only spaces or a lone carriage return,
                    // are dropped, so row indices count only non-blank data lines.
                    if (rowString.Trim().Length != 0)
                    {
                        string[] rowArray = rowString.Split('\t');
                        //last split item may include a space
                        rowArray[rowArray.Length - 1] = rowArray[rowArray.Length - 1].Trim();

                        rows.Add(rowArray);
                    }
                }
                Data = rows.ToArray();
            }

            Reset();
        }

        private string[][] Data { get; set; }

        public int NumRows { get { return Data.Length; } }

        /// <summary>
        /// Arrays are filled to the max depth.
        /// </summary>
        public int NumColumns { get { if (NumRows > 0) return Data[0].Length; return 0; } }

        private string[] ColumnHeaders { get; set; }

        private bool HasTitleRow { get; set; }

        #region Parser Read Functions
        private int CurrentRow { get; set; }
        private int CurrentColumn { get; set; }

        public void Reset()
        {
            CurrentColumn = 0;
            CurrentRow = 0;
        }

        /// <summary>
        /// Direct access neither uses nor moves the cursor. Row 0 is the first data row, never the
        /// header.
        /// </summary>
        public string GetString(int row, int column)
        {
            return Data[row][column];
        }

        /// <summary>
        /// If several headers share the name, the last one wins. An unknown name, or a reader built
        /// without a title row, logs a warning and returns an empty string.
        /// </summary>
        public string GetString(int row, string columnName)
        {
            if (HasTitleRow)
            {
                int colIndex = -1;
                for (int i = 0; i < ColumnHeaders.Length; ++i)
                {
                    if (ColumnHeaders[i] == columnName)
                    {
                        colIndex = i;
                    }
                }

                if (colIndex >= 0)
                {
                    return GetString(row, colIndex);
                }
            }

            UnityEngine.Debug.LogWarning("Invalid column name specified: " + columnName);
            return string.Empty;
        }

        /// <summary>
        /// Reading past the last cell throws inside the try and is caught there: a warning is
        /// logged and an empty string is returned without moving the cursor.
        /// </summary>
        public string GetString()
        {
            try
            {
                string value = Data[CurrentRow][CurrentColumn];

                //Can't ignore whitespace here because it will move rows.

                ++CurrentColumn;

                // Example: a row of 3 cells is read by three calls, and after the third the cursor
                // moves to column 0 of the next row.
                if (CurrentColumn >= Data[CurrentRow].Length)
                {
                    CurrentColumn = 0;

                    ++CurrentRow;
                }

                return value;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogWarning("Invalid value at [" + CurrentRow + "][" + CurrentColumn + "]: " + e.ToString());
            }
            return string.Empty;
        }

        public int GetInt()
        {
            int result = 0;
            // A parse failure, including an empty cell, yields 0.
            Int32.TryParse(GetString(), out result);
            return result;
        }

        public float GetFloat()
        {
            // AllowThousands lets 1,234.5 read as 1234.5; unparsable text leaves 0.
            double result = 0;
            // Parsed as double and then narrowed. Parsing uses the invariant culture's decimal
            // separator.
            Double.TryParse(GetString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
            return (float)result;
        }

        public bool GetBool()
        {
            string value = GetString();
            // Only 1 or true in any letter case count as true; anything else, including an empty
            // cell, is false.
            if (value == "1" || value.ToLower() == "true")
            {
                return true;
            }
            return false;
        }

        public UnityEngine.Vector3 GetVector3()
        {
            // Components are comma-separated and parsed with the current culture's number format.
            // Missing components keep the zero default, and float.TryParse writes 0 on failure, so
            // an empty cell also sets x to 0.
            string[] split = GetString().Split(',');
            UnityEngine.Vector3 value = UnityEngine.Vector3.zero;

            if (split.Length > 0)
            {
                float.TryParse(split[0], out value.x);
            }
            if (split.Length > 1)
            {
                float.TryParse(split[1], out value.y);
            }
            if (split.Length > 2)
            {
                float.TryParse(split[2], out value.z);
            }

            return value;
        }

        public UnityEngine.Quaternion GetQuaternion()
        {
            string[] split = GetString().Split(',');
            // Missing components keep the identity values, so 0,1 leaves z at 0 and w at 1. A
            // component that fails to parse becomes 0.
            UnityEngine.Quaternion value = UnityEngine.Quaternion.identity;

            if (split.Length > 0)
            {
                float.TryParse(split[0], out value.x);
            }
            if (split.Length > 1)
            {
                float.TryParse(split[1], out value.y);
            }
            if (split.Length > 2)
            {
                float.TryParse(split[2], out value.z);
            }
            if (split.Length > 3)
            {
                float.TryParse(split[3], out value.w);
            }
            return value;
        }

        public UnityEngine.Color GetColour()
        {
            string[] split = GetString().Split(',');
            // Defaults to white, so 1,0.5 gives r 1 and g 0.5, with b and a left at 1.
            UnityEngine.Color value = UnityEngine.Color.white;

            if (split.Length > 0)
            {
                float.TryParse(split[0], out value.r);
            }
            if (split.Length > 1)
            {
                float.TryParse(split[1], out value.g);
            }
            if (split.Length > 2)
            {
                float.TryParse(split[2], out value.b);
            }
            if (split.Length > 3)
            {
                float.TryParse(split[3], out value.a);
            }

            return value;
        }

        public T GetEnum<T>()
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException for a name that isn't
            // a member; numeric text is also accepted.
            return (T)Enum.Parse(typeof(T), GetString());
        }

        /// <summary>
        /// Peeks at the current cell without moving the cursor. Unlike GetString, an out-of-range
        /// cursor is not caught here.
        /// </summary>
        public bool IsEmpty()
        {
            //return true if the string is empty
            string value = Data[CurrentRow][CurrentColumn];
            return (value.Length == 0);
        }
        #endregion //Data Read functions
    }
}
