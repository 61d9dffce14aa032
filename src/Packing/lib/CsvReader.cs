using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Packing.lib
{

    /// <summary>
    /// CSV 파일을 읽어들이기 위한 프로그램
    /// reference: https://stackoverflow.com/questions/4326014/csv-reader-parser-that-supports-multi-line-multi-line-quoted-attributes
    /// </summary>
    public class CsvReader : IDisposable
    {
        /// <summary>
        /// 지정된 파일경로와 기초값으로 CSV 리더 생성
        /// </summary>
        /// <param name="path"></param>
        public CsvReader(string path) : this(path, Encoding.Default) { }
        /// <summary>
        /// isQuotedField lives on the reader, not in ReadRow, so a quoted field that spans lines
        /// keeps its state across the ReadLine calls of one row.
        /// </summary>
        private bool isQuotedField = false;
        private StreamReader stream = null;

        /// <summary>
        /// 지정된 파일경로와 인코딩을 기초값으로 CSV 리더 생성
        /// </summary>
        /// <param name="path"></param>
        /// <param name="encoding"></param>
        public CsvReader(string path, Encoding encoding)
        {
            // The FileStream is owned by the StreamReader, so closing or disposing the reader also
            // closes the file.
            FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
            this.stream = new StreamReader(fs, encoding);
        }

        public CsvReader(Stream stream)
        {
            this.stream = new StreamReader(stream);
        }

        public CsvReader(StringBuilder data)
        {
            byte[] bin = Encoding.UTF8.GetBytes(data.ToString());
            MemoryStream ms = new MemoryStream(bin);
            this.stream = new StreamReader(ms);
        }

        public void Close()
        {
            if (this.stream == null) return;
            this.stream.Close();
        }

        public void Dispose()
        {
            if (this.stream == null) return;
            this.stream.Close();
            this.stream.Dispose();
            this.stream = null;
        }

        /// <summary>
        /// csv 파일에서 행을 읽어 내부에 있는 컬럼 개체 목록에 채우기
        /// </summary>
        public List<string> ReadRow()
        {
            // One call consumes as many physical lines as needed to finish a row; a quoted field
            // holding line breaks makes one row out of several lines.
            StreamReader sr = this.stream;

            List<string> row = new List<string>();

            string source = string.Empty;
            StringBuilder buffer = new StringBuilder();

            while ((source = sr.ReadLine()) != null)
            {
                for (int index = 0; index < source.Length; index++)
                {
                    char column = source[index];

                    if (column == ',' && !this.isQuotedField)
                    {
                        // 쉼표는 값입력 완료를 의미하므로 목록에 입력
                        row.Add(buffer.ToString());
                        buffer.Clear();
                    }
                    else
                    {
                        // Value
                        if (column == '"')
                        {
                            // 예외 처리
                            // 아직 값이 입력되지 않은 상태에서 값입력 상태가 아닐 때, 그리고 다음 셀 문자열이 남아있을 때
                            if (!this.isQuotedField && buffer.Length == 0)
                            {
                                // 완전히 닫히지 않은 따옴표는 값출력 상태로 처리
                                this.isQuotedField = true;

                                // 따옴표는 임시변수에 저장안함
                            }
                            else if (index + 1 >= source.Length)
                            {
                                // 완전한 따옴표는 닫힘처리
                                this.isQuotedField = false;

                                // 따옴표는 임시변수에 저장안함
                            }
                            else
                            {
                                // 따옴표는 다음의 셀에 데이터가 있다.
                                char nextColumn = source[index + 1];
                                // Two quotes in a row stand for one literal quote, e.g. a""b gives
                                // a"b; index++ skips the second quote.
                                if (nextColumn == '\"')
                                {
                                    // 이중 쌍따옴표이므로 따옴표를 임시변수에 저장
                                    buffer.Append('\"');

                                    // 다음 셀에 데이터는 임시변수에 저장 안함
                                    index++;

                                }
                                else if (nextColumn == ',' && this.isQuotedField)
                                {
                                    // 닫히지 않은 따옴표 상태에서 다음 셀 상태에 데이터가 있어야한다.
                                    this.isQuotedField = false;

                                    // 다음 셀에 데이터는 임시변수에 저장 안함
                                    index++;

                                    // 값 처리 완료(닫힘처리)
                                    row.Add(buffer.ToString());

                                    // 다음 값 처리를 위한 비우기
                                    buffer.Clear();
                                }
                            }
                        }
                        else
                        {
                            // 쉼표와 따옴표를 제외한 나머지 문자는 임시변수에 저장
                            buffer.Append(column);
                        }
                    }
                }

                // Still inside quotes at the end of a line: the line break belongs to the value
                // and reading goes on with the next line.
                if (this.isQuotedField)
                {
                    // 닫히지 않은 따옴표 상태에서 개행이 있으므로 개행 문자를 임시변수에 저장
                    buffer.Append(Environment.NewLine);
                }
                else
                {
                    // 마지막 데이터 입력
                    row.Add(buffer.ToString());
                    // Text after the last comma becomes the final field, so "a,b," gives three
                    // fields, the last one empty.
                    return row;
                }
            }
            // Null means end of input; a quoted field still open at end of input is dropped rather
            // than returned.
            return null;
        }

        public Task<List<string>> ReadRowAsync()
        {
            // Runs on a pool thread over the same StreamReader; overlapping calls on one reader
            // share both the stream and the quote state.
            return Task.Factory.StartNew(() => this.ReadRow());
        }


        /// <summary>
        /// csv 파일에서 전체를 읽어 내부에 있는 컬럼 개체 목록에 채우기
        /// </summary>
        public List<List<string>> ReadToEnd()
        {
            List<List<string>> listList = new List<List<string>>();
            List<string> row = new List<string>();
            // Loops until ReadRow returns null at end of input; an empty file gives an empty list.
            while ((row = this.ReadRow()) != null)
            {
                listList.Add(row);
            }
            return listList;
        }

        public Task<List<List<string>>> ReadToEndAsync()
        {
            return Task.Factory.StartNew(() => this.ReadToEnd());
        }
    }
}
