/*
 * Static helpers for the system database that the pages share. MyRule builds SQL conditions
 * testing whether a comma-separated user list holds a user, and InRule makes the same check in
 * memory. GetTable runs parameterised or raw queries, and GetField, GetArray, CountCode and the
 * user and licence helpers are built on it. GetTable and SetField log query failures through MyLog
 * and return an empty table or false instead of throwing, so callers see a failed query as no
 * rows. ConnWeb is read from configuration when the class is first used.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Text;
using System.Web.Security;

namespace Web
{
    /// <summary>
    /// 平台公用方法（系统库 ConnWeb）
    /// </summary>
    public class Lib
    {
        /// <summary>
        /// 系统数据库连接字符串
        /// </summary>
        public static string ConnWeb = ConfigurationManager.ConnectionStrings["ConnWeb"].ToString();

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SafeText(string Value)
        {
            // Doubling quotes keeps the text inside one SQL literal: a'b becomes a''b. Null gives
            // an empty string.
            return Value == null ? "" : Value.Replace("'", "''");
        }

        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="Kind">日志类别</param>
        /// <param name="Grade">级别：0=信息 1=操作 2=错误</param>
        /// <param name="Message">内容</param>
        /// <param name="Memo">备注</param>
        /// <param name="IP">来源地址</param>
        /// <param name="UserName">用户名</param>
        public static void MyLog(string Kind, int Grade, string Message, string Memo, string IP, string UserName)
        {
            SqlConnection Conn = new SqlConnection(ConnWeb);
            SqlCommand Comm = new SqlCommand("INSERT INTO system_Log (Kind, Grade, Message, Memo, IP, UserName, LogTime) VALUES (@Kind, @Grade, @Message, @Memo, @IP, @UserName, getdate())", Conn);
            // Nulls become empty strings because AddWithValue with null leaves the parameter
            // without a value, and the command would then fail.
            Comm.Parameters.AddWithValue("@Kind", Kind ?? "");
            Comm.Parameters.AddWithValue("@Grade", Grade);
            Comm.Parameters.AddWithValue("@Message", Message ?? "");
            Comm.Parameters.AddWithValue("@Memo", Memo ?? "");
            Comm.Parameters.AddWithValue("@IP", IP ?? "");
            Comm.Parameters.AddWithValue("@UserName", UserName ?? "");
            // Errors from opening or inserting are swallowed, so a failed log write stays silent;
            // GetTable and SetField log through here without risk of a loop.
            try
            {
                Conn.Open();
                Comm.ExecuteNonQuery();
            }
            catch (Exception)
            {
            }
            finally
            {
                Comm.Dispose();
                Conn.Close();
                Conn.Dispose();
            }
        }

        /// <summary>
        /// 权限条件：字段（逗号分隔的用户列表）包含该用户
        /// </summary>
        public static string MyRule(string FieldName, string UserName)
        {
            return MyRule(FieldName, UserName, 0);
        }

        /// <summary>
        /// 权限条件
        /// </summary>
        /// <param name="FieldName">权限字段名</param>
        /// <param name="UserName">用户名</param>
        /// <param name="Option">0=列表包含该用户 1=列表为空或包含该用户 2=列表包含该用户或其所在部门</param>
        /// <returns>SQL条件表达式</returns>
        public static string MyRule(string FieldName, string UserName, int Option)
        {
            // Wrapping both the list and the name in commas makes LIKE match whole entries only:
            // ",ann,bob," matches "%,bob,%", but a user "bo" does not. FieldName is pasted as raw
            // SQL and must be a column expression.
            string ResultValue = "(',' + ISNULL(" + FieldName + ",'') + ',' LIKE '%," + SafeText(UserName) + ",%')";
            if (Option == 1)
            {
                // Option 1 lets an empty or NULL list admit everyone.
                ResultValue = "(ISNULL(" + FieldName + ",'') = '' OR " + ResultValue + ")";
            }
            else if (Option == 2)
            {
                // Option 2 also matches when the list holds the user's Kind from
                // system_UserDetail. MAX makes the subquery a single value, and ISNULL turns a
                // missing user into an empty string.
                ResultValue = "(" + ResultValue + " OR ',' + ISNULL(" + FieldName + ",'') + ',' LIKE '%,' + (SELECT ISNULL(MAX(Kind),'') FROM system_UserDetail WHERE UserName = '" + SafeText(UserName) + "') + ',%')";
            }
            return ResultValue;
        }

        /// <summary>
        /// 判断用户是否在权限列表中（同 MyRule 的判断）
        /// </summary>
        public static bool InRule(string Rule, string UserName, int Option)
        {
            // Any Option other than 1, including 2, is checked like option 0; for example,
            // InRule("ann,bob", "bob", 0) tests whether ",ann,bob," contains ",bob," and is true.
            if (Option == 1 && string.IsNullOrEmpty(Rule))
            {
                return true;
            }
            return ("," + Rule + ",").Contains("," + UserName + ",");
        }

        /// <summary>
        /// 文件大小按最大单位显示
        /// </summary>
        public static string MaxUnit(long Size)
        {
            // Divides by 1024 until the value is below 1024 or reaches TB. Bytes print as whole
            // numbers and larger units with up to two decimals: 500 gives 500B, 1536 gives 1.5KB
            // and 1048576 gives 1MB. The decimal separator follows the current culture.
            string[] Units = new string[] { "B", "KB", "MB", "GB", "TB" };
            double Value = Size;
            int Unit = 0;
            while (Value >= 1024 && Unit < Units.Length - 1)
            {
                Value = Value / 1024;
                Unit++;
            }
            return Value.ToString(Unit == 0 ? "0" : "0.##") + Units[Unit];
        }

        /// <summary>
        /// 转义JSON字符串
        /// </summary>
        public static string FmtJson(string Value)
        {
            StringBuilder Result = new StringBuilder();
            foreach (char c in Value ?? "")
            {
                switch (c)
                {
                    case '\\': Result.Append("\\\\"); break;
                    case '"': Result.Append("\\\""); break;
                    case '\n': Result.Append("\\n"); break;
                    case '\r': Result.Append("\\r"); break;
                    case '\t': Result.Append("\\t"); break;
                    default:
                        if (c < ' ') Result.AppendFormat("\\u{0:x4}", (int)c); else Result.Append(c);
                        break;
                }
            }
            return Result.ToString();
        }

        /// <summary>
        /// 数据表转换为JSON数组
        /// </summary>
        public static string ToJson(DataTable Table)
        {
            // Every value is written as a JSON string, so numbers and booleans arrive quoted.
            // DateTime uses yyyy-MM-dd HH:mm:ss, DBNull becomes "" through its ToString, and a
            // null table gives [].
            StringBuilder Result = new StringBuilder("[");
            for (int i = 0; Table != null && i < Table.Rows.Count; i++)
            {
                Result.Append(i == 0 ? "{" : ",{");
                for (int j = 0; j < Table.Columns.Count; j++)
                {
                    object Value = Table.Rows[i][j];
                    string Text = Value is DateTime ? ((DateTime)Value).ToString("yyyy-MM-dd HH:mm:ss") : Value.ToString();
                    Result.Append((j == 0 ? "\"" : ",\"") + FmtJson(Table.Columns[j].ColumnName) + "\":\"" + FmtJson(Text) + "\"");
                }
                Result.Append("}");
            }
            return Result.Append("]").ToString();
        }

        /// <summary>
        /// 文件名转换为下载头可用的编码（UTF-8 百分号编码）
        /// </summary>
        public static string ToHexString(string Value)
        {
            // Percent-encodes every UTF-8 byte except ASCII letters, digits, ".", "-" and "_": "a
            // b.txt" becomes "a%20b.txt", and each non-ASCII character becomes several %XX groups.
            StringBuilder Result = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(Value ?? ""))
            {
                if ((b >= 'a' && b <= 'z') || (b >= 'A' && b <= 'Z') || (b >= '0' && b <= '9') || b == '.' || b == '-' || b == '_')
                {
                    Result.Append((char)b);
                }
                else
                {
                    Result.AppendFormat("%{0:X2}", b);
                }
            }
            return Result.ToString();
        }

        /// <summary>
        /// 执行查询语句获取记录
        /// </summary>
        /// <param name="sql">查询语句，参数依次为 @p0、@p1…</param>
        /// <param name="Values">参数值</param>
        public static DataTable GetTable(string sql, params object[] Values)
        {
            // Values bind in order to @p0, @p1 and so on, and null arguments are sent as empty
            // strings. On error the failure is logged and an empty table is returned, so callers
            // cannot tell failure from no rows.
            SqlConnection Conn = new SqlConnection(ConnWeb);
            SqlCommand Comm = new SqlCommand(sql, Conn);
            for (int i = 0; i < Values.Length; i++)
            {
                Comm.Parameters.AddWithValue("@p" + i, Values[i] ?? "");
            }
            DataTable ResultValue = new DataTable();
            try
            {
                Conn.Open();
                ResultValue.Load(Comm.ExecuteReader());
            }
            catch (Exception ex)
            {
                //记录日志
                MyLog("系统日志", 2, "Web.Lib.GetTable：" + ex.Message, "", ex.Source, "System");
            }
            finally
            {
                Comm.Dispose();
                Conn.Close();
                Conn.Dispose();
            }
            return ResultValue;
        }

        /// <summary>
        /// 获取记录
        /// </summary>
        public static DataTable GetTable(string TableName, string FieldName, string TermString)
        {
            // Builds the statement by plain concatenation with no parameters, so any user text in
            // TermString must already be escaped, as MyRule does for names.
            return GetTable("SELECT " + FieldName + " FROM " + TableName + " WHERE " + TermString);
        }

        /// <summary>
        /// 获取第一条记录的若干字段
        /// </summary>
        /// <returns>字段值数组，无记录时为 null</returns>
        public static string[] GetArray(string TableName, string FieldName, string TermString)
        {
            // Only the first row is read, and each value goes through ToString, so NULL columns
            // become "".
            DataTable Table = GetTable(TableName, FieldName, TermString);
            if (Table.Rows.Count == 0)
            {
                return null;
            }
            string[] ResultValue = new string[Table.Columns.Count];
            for (int i = 0; i < ResultValue.Length; i++)
            {
                ResultValue[i] = Table.Rows[0][i].ToString();
            }
            return ResultValue;
        }

        /// <summary>
        /// 获取字段值
        /// </summary>
        public static string GetField(string TableName, string FieldName, string TermString)
        {
            DataTable Table = GetTable(TableName, FieldName, TermString);
            // No row and a NULL first value both give "".
            return Table.Rows.Count == 0 ? "" : Table.Rows[0][0].ToString();
        }

        /// <summary>
        /// 执行SQL更新语句
        /// </summary>
        public static bool SetField(string TableName, string UpdateExpr, string TermString)
        {
            // Returns true once the statement has run, even if it matched no rows; it returns
            // false only after a logged error.
            bool ResultValue = false;
            SqlConnection Conn = new SqlConnection(ConnWeb);
            SqlCommand Comm = new SqlCommand("UPDATE " + TableName + " SET " + UpdateExpr + " WHERE " + TermString, Conn);
            try
            {
                Conn.Open();
                Comm.ExecuteNonQuery();
                ResultValue = true;
            }
            catch (Exception ex)
            {
                //记录日志
                MyLog("系统日志", 2, "Web.Lib.SetField：" + ex.Message, "", ex.Source, "System");
            }
            finally
            {
                Comm.Dispose();
                Conn.Close();
                Conn.Dispose();
            }
            return ResultValue;
        }

        /// <summary>
        /// 统计记录条数
        /// </summary>
        public static int CountCode(string TableName, string TermString)
        {
            // COUNT(*) always yields one row, so "" here means the query failed, and that counts
            // as 0.
            string Result = GetField(TableName, "COUNT(*)", TermString);
            return Result == "" ? 0 : int.Parse(Result);
        }

        /// <summary>
        /// 未读邮件数
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <param name="SendTime">起始发送时间（SQL值，NULL 为不限）</param>
        public static int GetMsgAmount(string UserName, string SendTime)
        {
            // Counts sent mails (Censor = 1) with the same unread test as the mail list. SendTime
            // is pasted in raw: the text NULL makes ISNULL compare SendTime with itself, so no
            // time limit applies, and a date must arrive already quoted as SQL text.
            return CountCode("RenlaTia_Mail", "Censor = 1 AND SendTime >= ISNULL(" + SendTime + ", SendTime) AND " + MyRule("Recipients", UserName, 0)
                + " AND NOT " + MyRule("RuleRead", UserName, 0) + " AND NOT " + MyRule("RuleList", UserName, 0));
        }

        /// <summary>
        /// 获取某职位往上若干级职位的用户（逗号分隔）
        /// </summary>
        /// <param name="Station">职位代码（每级4位）</param>
        /// <param name="Priority">上级级数</param>
        public static string GetUsers(string Station, int Priority)
        {
            // Returns only slot 0 of GetUser, the comma-joined user names.
            return GetUser(Station, Priority)[0];
        }

        /// <summary>
        /// 获取某职位往上若干级职位的用户
        /// </summary>
        /// <returns>用户名|姓名|||</returns>
        public static string[] GetUser(string Station, int Priority)
        {
            // Station codes nest four characters per level, so going Priority levels up means
            // taking a prefix: station 000100020003 with Priority 1 looks up 00010002. A code no
            // longer than 4 × Priority leaves all five strings empty. Slots 0 and 1 collect user
            // names and real names joined by commas, ordered by UserName.
            string[] ResultValue = new string[] { "", "", "", "", "" };
            int Length = (Station ?? "").Length - 4 * Priority;
            if (Length > 0)
            {
                foreach (DataRow Row in GetTable("SELECT UserName, TrueName FROM system_UserDetail WHERE Station = @p0 ORDER BY UserName", Station.Substring(0, Length)).Rows)
                {
                    ResultValue[0] += (ResultValue[0] == "" ? "" : ",") + Row[0];
                    ResultValue[1] += (ResultValue[1] == "" ? "" : ",") + Row[1];
                }
            }
            return ResultValue;
        }

        /// <summary>
        /// 获取用户的领导
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <param name="Kind">用户部门</param>
        /// <param name="Priority">1=直属领导 2=分管领导</param>
        /// <returns>用户名|姓名</returns>
        public static string[] GetDirector(string UserName, string Kind, int Priority)
        {
            // The station is looked up only within the given Kind. With no match, the station is
            // empty and so is every slot of the result.
            DataTable Table = GetTable("SELECT Station FROM system_UserDetail WHERE UserName = @p0 AND Kind = @p1", new object[] { UserName, Kind });
            return GetUser(Table.Rows.Count == 0 ? "" : Table.Rows[0][0].ToString(), Priority);
        }

        /// <summary>
        /// 读取许可证
        /// </summary>
        /// <param name="ProductCode">产品代码</param>
        /// <returns>注册名|产品名|版本|用户数|到期日|升级</returns>
        public static string[] GetLicenses(string ProductCode)
        {
            DataTable Table = GetTable("SELECT ProductName, RegName, RegCode, Licenses, ExpiredDate, Upgrade FROM system_Licenses WHERE ProductCode = @p0", ProductCode);
            // These defaults stand in for a missing licence row: Row[0] keeps ProductCode as the
            // name, and Upgrade reads "False".
            string[] Row = new string[] { ProductCode, "", "", "", "", "False" };
            for (int i = 0; Table.Rows.Count > 0 && i < Row.Length; i++)
            {
                Row[i] = Table.Rows[0][i].ToString();
            }
            // Row is ordered as in the SELECT, so the successful result swaps the first two fields
            // to put RegName before ProductName. A failed check gives a trial result with 0 users,
            // a blank expiry and the stored Upgrade flag.
            if (Licence.Verify(ProductCode, Row[1], Row[2], Row[3], Row[4]))
            {
                return new string[] { Row[1], Row[0], "正式版", Row[3], Row[4], Row[5] };
            }
            return new string[] { "", Row[0] + "[未注册试用版]", "试用版", "0", "", Row[5] };
        }

        /// <summary>
        /// 注册许可证：注册码经许可服务验证后保存
        /// </summary>
        public static bool SetLicenses(string ProductName, string ProductCode, string RegName, string RegCode, string Licenses, string ExpiredDate)
        {
            // Nothing is written unless Verify accepts the code.
            if (!Licence.Verify(ProductCode, RegName, RegCode, Licenses, ExpiredDate))
            {
                MyLog("系统日志", 1, "软件注册失败：" + ProductName, "", "", RegName);
                return false;
            }
            // The UPDATE runs through GetTable, whose empty result is ignored; a database failure
            // is logged there rather than thrown.
            GetTable("UPDATE system_Licenses SET RegName = @p0, RegCode = @p1, Licenses = @p2, ExpiredDate = @p3 WHERE ProductCode = @p4", RegName, RegCode, Licenses, ExpiredDate, ProductCode);
            return true;
        }
    }
}
