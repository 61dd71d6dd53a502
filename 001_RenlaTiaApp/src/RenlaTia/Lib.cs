/*
 * Static helpers that run SQL Server statements for a document and workflow module, each opening
 * its own connection from ConnRenlaTia and closing and disposing it before returning. Most
 * statements are built by joining table names, column names and condition text straight into the
 * SQL, with SafeText doubling quotes where a value goes inside a literal, and only some values
 * passed as parameters. Codes form a hierarchy of four-character segments, which drives code
 * generation, indented listings and next-node lookup. Permission columns hold comma-wrapped user
 * lists that several methods extend. Most methods catch exceptions, pass the message to
 * Web.Lib.MyLog and return a default value.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.UI;
using System.Text;
using System.IO;

namespace RenlaTia
{
    /// <summary>
    /// All members are static and hold no instance state. The only shared value is the connection
    /// string, read once from configuration when the class is first used; if the ConnRenlaTia entry
    /// is missing, ToString throws during type initialization.
    /// </summary>
    public class Lib
    {
        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public static string ConnRenlaTia = ConfigurationManager.ConnectionStrings["ConnRenlaTia"].ToString();

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="Value">原始值</param>
        /// <returns>转义后的值</returns>
        private static string SafeText(string Value)
        {
            // Doubles every single quote so the value can sit inside a '...' SQL literal, for
            // example a'b becomes a''b. A null input becomes an empty string instead of throwing.
            return Value == null ? "" : Value.Replace("'", "''");
        }

        /// <summary>
        /// 生成新代码
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="Code">前续代码</param>
        /// <returns>所生成的新代码</returns>
        public static string NewCode(string TableName, string Code)
        {
            // An empty table name returns null without touching the database. Code must not be
            // null, because the else branch reads Code.Length while building the command, outside
            // any try, so that exception reaches the caller.
            if (TableName == "")
            {
                return null;
            }
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // With no prefix, the next top-level code is built: the largest four-character Code
            // plus one, zero-padded back to four digits.
            if (Code == "")
            {
                SqlCommand Comm = new SqlCommand("Select Max(Code) From " + TableName + " Where Len(Code)=4", Conn);
                try
                {
                    if (Conn.State != ConnectionState.Open)
                    {
                        Conn.Open();
                    }
                    // Max over no matching rows yields DBNull, and casting that to string throws.
                    // An empty table therefore lands in the catch and gets 0001.
                    string MaxCode = (string)Comm.ExecuteScalar();
                    // Worked case: a maximum of 0012 parses to 12, becomes 13 and pads to 0013. A
                    // maximum of 9999 gives 10000, which PadLeft leaves at five characters.
                    string NewCode = Convert.ToString(Int32.Parse(MaxCode) + 1);
                    NewCode = NewCode.PadLeft(4, '0');
                    return NewCode;
                }
                catch
                {
                    // Any failure, including a non-numeric maximum or a failed open, turns into
                    // the first top-level code and is not logged.
                    return "0001";
                }
                finally
                {
                    Comm.Dispose();
                    Conn.Close();
                    Conn.Dispose();
                }
            }
            else
            {
                // Children of Code are exactly four characters longer and begin with it. For Code
                // 0003 only eight-character codes such as 0003xxxx compete for the maximum. The
                // prefix goes in as a parameter, while the length is spliced in as a number.
                SqlCommand Comm = new SqlCommand("Select Max(Code) From " + TableName + " Where Len(Code) = " + (4 + Code.Length) + " AND Code Like @Code + '%'", Conn);
                Comm.Parameters.AddWithValue("@Code", Code);
                try
                {
                    if (Conn.State != ConnectionState.Open)
                    {
                        Conn.Open();
                    }
                    string MaxCode = (string)Comm.ExecuteScalar();
                    string NewCode = Convert.ToString(Int32.Parse(MaxCode.Substring(MaxCode.Length - 4)) + 1);
                    NewCode = MaxCode.Substring(0, MaxCode.Length - 4) + NewCode.PadLeft(4, '0');
                    return NewCode;
                }
                catch
                {
                    // No existing child (DBNull cast failure) or any other error yields the prefix
                    // followed by 0001, for example 00030001.
                    return Code + "0001";
                }
                finally
                {
                    Comm.Dispose();
                    Conn.Close();
                    Conn.Dispose();
                }
            }
        }

        /// <summary>
        /// 生成新代码
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="Code">前续代码</param>
        /// <param name="TermString">条件表达式</param>
        /// <returns>所生成的新代码</returns>
        public static string NewCode(string TableName, string Code, string TermString)
        {
            if (TableName == "")
            {
                return null;
            }
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // Unlike the two-argument overload, the connection is opened before any try. A failure
            // to open therefore propagates to the caller instead of producing a fallback code.
            Conn.Open();
            if (Code == "")
            {
                // TermString is appended verbatim after AND, so it must be a complete SQL
                // condition. It narrows which rows compete for the maximum, so each group it
                // selects gets its own sequence.
                SqlCommand Comm = new SqlCommand("Select Max(Code) From " + TableName + " Where Len(Code)=4 AND " + TermString, Conn);
                string NewCode;
                try
                {
                    string MaxCode = (string)Comm.ExecuteScalar();
                    NewCode = Convert.ToString(Int32.Parse(MaxCode) + 1);
                    NewCode = NewCode.PadLeft(4, '0');
                    return NewCode;
                }
                catch
                {
                    return "0001";
                }
                finally
                {
                    Comm.Dispose();
                    Conn.Close();
                    Conn.Dispose();
                }
            }
            else
            {
                // Same child-code rule as the two-argument overload: length is 4 plus the prefix
                // length and Code is a parameterized prefix. The extra condition is ANDed on after
                // them.
                SqlCommand Comm = new SqlCommand("Select Max(Code) From " + TableName + " Where Len(Code) = " + (4 + Code.Length) + " AND Code Like @Code + '%' AND " + TermString, Conn);
                Comm.Parameters.AddWithValue("@Code", Code);
                try
                {
                    string MaxCode = (string)Comm.ExecuteScalar();
                    string NewCode = Convert.ToString(Int32.Parse(MaxCode.Substring(MaxCode.Length - 4)) + 1);
                    NewCode = MaxCode.Substring(0, MaxCode.Length - 4) + NewCode.PadLeft(4, '0');
                    return NewCode;
                }
                catch
                {
                    return Code + "0001";
                }
                finally
                {
                    Comm.Dispose();
                    Conn.Close();
                    Conn.Dispose();
                }
            }
        }

        /// <summary>
        /// 获取常用工作流
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="Code">代码</param>
        /// <returns>工作流名称</returns>
        public static DataTable MyCode(string TableName, string Code)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // Indents each name by its depth with full-width spaces, using Len(Code)/4-1 copies. A
            // four-character code gets 0, an eight-character code 1 and a twelve-character code 2.
            // Only rows with Censor = 1 are listed. A null Code becomes an empty prefix, so LIKE
            // '%' matches every row.
            SqlCommand Comm = new SqlCommand("SELECT [Code], Replicate('　',Len([Code])/4-1)+[Name] as Name FROM " + TableName + " WHERE Code LIKE @Code + '%' AND Censor = 1 ORDER BY [OrderNo],[Code]", Conn);
            Comm.Parameters.AddWithValue("@Code", Code ?? "");
            DataTable ResultValue = new DataTable();
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                // On any error the exception goes to Web.Lib.MyLog and the table is returned
                // empty, so callers see the same result for a failure as for no matching rows.
                ResultValue.Load(Comm.ExecuteReader());
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.MyCode：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 获取常用工作流
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="Code">代码</param>
        /// <param name="TermString">条件表达式</param>
        /// <returns>工作流名称</returns>
        public static DataTable MyCode(string TableName, string Code, string TermString)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // Differs from the two-argument form only in the extra TermString condition, which
            // must be valid SQL. It also sorts by Code alone, so OrderNo does not affect the
            // order.
            SqlCommand Comm = new SqlCommand("SELECT [Code], Replicate('　',Len([Code])/4-1)+[Name] as Name FROM " + TableName + " WHERE Code LIKE @Code + '%' AND Censor = 1 AND " + TermString + " ORDER BY [Code]", Conn);
            Comm.Parameters.AddWithValue("@Code", Code ?? "");
            DataTable ResultValue = new DataTable();
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                ResultValue.Load(Comm.ExecuteReader());
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.MyCode：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 读取常用工作流
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="Code">代码</param>
        /// <param name="FieldName">可用字段名</param>
        /// <param name="UserName">用户名</param>
        /// <param name="Option">可用权限编号</param>
        /// <returns>常用工作流代码与名称</returns>
        public static DataTable MyCode(string TableName, string Code, string FieldName, string UserName, int Option)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // The string returned by Web.Lib.MyRule for FieldName, UserName and Option is inserted
            // verbatim after AND. It must therefore be a valid SQL predicate, or the query fails
            // and an empty table is returned.
            SqlCommand Comm = new SqlCommand("SELECT [Code], Replicate('　',Len([Code])/4-1)+[Name] as Name FROM " + TableName + " WHERE Code LIKE @Code + '%' AND Censor = 1 AND " + Web.Lib.MyRule(FieldName, UserName, Option) + " ORDER BY [Code]", Conn);
            Comm.Parameters.AddWithValue("@Code", Code ?? "");
            DataTable ResultValue = new DataTable();
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                ResultValue.Load(Comm.ExecuteReader());
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.MyCode：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 读取常用工作流（只读取第一级）
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="FieldName">可用字段名</param>
        /// <param name="UserName">用户名</param>
        /// <param name="Option">可用权限编号</param>
        /// <returns>常用工作流代码与名称</returns>
        public static DataTable MyCode(string TableName, string FieldName, string UserName, int Option)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // Returns only root rows (ParentId = 0) with plain names and no indentation, sorted by
            // OrderNo then Name. There is no Code filter, so this overload binds no parameters.
            SqlCommand Comm = new SqlCommand("SELECT [Code], [Name] FROM " + TableName + " WHERE ParentId = 0 AND Censor = 1 AND " + Web.Lib.MyRule(FieldName, UserName, Option) + " ORDER BY [OrderNo],[Name]", Conn);
            DataTable ResultValue = new DataTable();
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                ResultValue.Load(Comm.ExecuteReader());
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.MyCode：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 判断提交节点是否存在后续节点
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="Code">节点名</param>
        /// <returns>后续节点JSON字符串</returns>
        public static string NextNode(string TableName, string Code)
        {
            // Default answer when no following node exists: a one-element JSON array holding a
            // fixed end-of-flow entry with Code 9999.
            string ResultValue = "[{\"Code\":\"9999\",\"Name\":\"*传阅【流程结束】\"}]";
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            SqlCommand Comm = new SqlCommand("SELECT [Code], [Name] FROM " + TableName + " WHERE Code LIKE @Code + '%' AND Censor = 1 ORDER BY OrderNo,Code", Conn);
            // Every node of a flow shares the first four characters of its code, so this loads the
            // whole flow, root row included. Code must be at least four characters long. Substring
            // runs before the try, so a shorter or null Code throws to the caller.
            Comm.Parameters.AddWithValue("@Code", Code.Substring(0, 4));
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                SqlDataReader Reader = Comm.ExecuteReader();
                // Walks the flow in OrderNo,Code order until the row equal to Code is found. For
                // rows 0001, 00010001 and 00010002 with Code 00010001, the walk stops on the
                // second row.
                while (Reader.Read())
                {
                    if (Reader["Code"].ToString() == Code)
                    {
                        // The row right after the match is the next node. If the match is the last
                        // row, the default end entry is kept. If Code is never found, the loop
                        // ends without a change and the default is also kept.
                        if (Reader.Read())
                        {
                            // Both values pass through Web.Lib.FmtJson before being placed between
                            // the JSON quotes.
                            ResultValue = "[{\"Code\":\"" + Web.Lib.FmtJson(Reader["Code"].ToString()) + "\",\"Name\":\"" + Web.Lib.FmtJson(Reader["Name"].ToString()) + "\"}]";
                        }
                        break;
                    }
                }
                Reader.Dispose();
                Reader.Close();
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.NextNode：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 获取下一节点用户
        /// </summary>
        /// <returns>用户名|读写权限|只读权限</returns>
        public static string[] GetUser(string TableName, string Code, string Addresser)
        {
            string[] ResultValue;
            // Five slots: 0 and 1 are the write users and their display text, 2 and 3 the read
            // users and their text, and 4 the Total column. All start as null.
            ResultValue = new string[5];
            try
            {
                // The field list order fixes the indexes used below: 0 Priority, 1 RuleWrite, 2
                // RuleWriteText, 3 RuleRead, 4 RuleReadText and 5 Total. Code is quote-doubled
                // because it is spliced into a literal.
                DataRow Data = GetFields(TableName, "Priority,RuleWrite,RuleWriteText,RuleRead,RuleReadText,Total", "Code='" + SafeText(Code) + "'");
                if (Data != null)
                {
                    // A non-numeric Priority throws here and goes to the catch, so all five slots
                    // stay null.
                    int Priority = int.Parse(Data[0].ToString());
                    // Priority 0 means the node carries its own fixed user list, copied straight
                    // from the row.
                    if (Priority == 0)
                    {
                        ResultValue[0] = Data[1].ToString();
                        ResultValue[1] = Data[2].ToString();
                    }
                    else if (Priority > 0)
                    {
                        // A positive Priority resolves users from the sender's Station in
                        // system_UserDetail. An empty Station leaves slots 0 and 1 null. A
                        // negative Priority skips both branches the same way.
                        string Station = Web.Lib.GetField("system_UserDetail", "Station", "UserName='" + SafeText(Addresser) + "'");
                        if (Station != "")
                        {
                            // The whole array is replaced by the one Web.Lib.GetUser returns, and
                            // slots 2 to 4 below are written into that returned array.
                            ResultValue = Web.Lib.GetUser(Station, Priority);
                        }
                    }
                    ResultValue[2] = Data[3].ToString();
                    ResultValue[3] = Data[4].ToString();
                    ResultValue[4] = Data[5].ToString();
                }
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.GetUser：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
            }
            return ResultValue;
        }

        /// <summary>
        /// 判断提交节点是否存在指定节点
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="Code">节点名</param>
        /// <returns>后续节点是否没有可用用户</returns>
        public static bool NoUser(string TableName, string Code, string Addresser)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // Uses the same four-character flow prefix and ordering as NextNode, so both methods
            // agree on which node follows Code. Code must be at least four characters, since
            // Substring runs outside the try.
            SqlCommand Comm = new SqlCommand("SELECT [Code], [Name], [Priority], [RuleWrite], [RuleRead] FROM " + TableName + " WHERE Code LIKE @Code + '%' AND Censor = 1 ORDER BY OrderNo,Code", Conn);
            Comm.Parameters.AddWithValue("@Code", Code.Substring(0, 4));
            // True means the following step has nobody to receive it. It stays false when Code is
            // not found, or when an exception occurs before it is set.
            bool Flag = false;
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                SqlDataReader Reader = Comm.ExecuteReader();
                string NodeCode = "";
                while (Reader.Read())
                {
                    NodeCode = Reader["Code"].ToString();
                    if (NodeCode == Code)
                    {
                        // Advancing the reader moves to the next node. From here on the Priority
                        // and Code being read belong to that next node, not to Code.
                        if (Reader.Read())
                        {
                            int Priority = int.Parse(Reader["Priority"].ToString());
                            if (Priority == 0)
                            {
                                // For a fixed-list next node, its RuleWrite is read again through
                                // GetField, which opens a separate connection, so the reader on
                                // Conn can stay open meanwhile. An empty or NULL list means no
                                // user.
                                if (GetField(TableName, "RuleWrite", "Code = '" + SafeText(Reader["Code"].ToString()) + "'").Length == 0)
                                {
                                    Flag = true;
                                }
                            }
                            else if (Priority > 0)
                            {
                                // For a positive Priority, an empty Station for the sender, or an
                                // empty result from Web.Lib.GetUsers for that Station and
                                // Priority, marks the step as having no user.
                                string Station = Web.Lib.GetField("system_UserDetail", "Station", "UserName='" + SafeText(Addresser) + "'");
                                if (Station == "")
                                {
                                    Flag = true;
                                }
                                else
                                {
                                    string Users = Web.Lib.GetUsers(Station, Priority);
                                    if (Users == "")
                                    {
                                        Flag = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // When the matched node is the last in the flow, the matched node's
                            // own RuleRead list is checked instead. An empty list sets the flag.
                            if (GetField(TableName, "RuleRead", "Code = '" + SafeText(NodeCode) + "'").Length == 0)
                            {
                                Flag = true;
                            }
                        }
                        break;
                    }
                    int Pri = int.Parse(Reader["Priority"].ToString());
                }
                Reader.Dispose();
                Reader.Close();
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.NoUser：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
            }
            finally
            {
                Comm.Dispose();
                Conn.Close();
                Conn.Dispose();
            }
            return Flag;
        }

        /// <summary>
        /// 统计记录条数
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="Term">条件</param>
        /// <returns>记录条数</returns>
        public static int Count(string TableName, string Term)
        {
            int ResultValue = 0;
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // Term is inserted after WHERE verbatim and must be a complete condition. An empty
            // Term leaves "WHERE " dangling, the query fails, and the method returns 0.
            SqlCommand Comm = new SqlCommand("SELECT COUNT(*) FROM " + TableName + " WHERE " + Term, Conn);
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                Object Result = Comm.ExecuteScalar();
                if (Result != null)
                {
                    // COUNT(*) always yields one numeric row, so the null check only matters if
                    // the command returns no result.
                    ResultValue = int.Parse(Result.ToString());
                }
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.Count：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// <param name="TableName">表名</param>
        /// <param name="Code">代码</param>
        /// <param name="FieldName">字段名</param>
        /// <param name="UserName">用户名</param>
        /// <returns>记录条数</returns>
        public static int CountCode(string TableName, string Code, string FieldName, string UserName)
        {
            int ResultValue = 0;
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // FieldName is spliced in as a column name, while Code and UserName are parameters. A
            // null Code becomes an empty prefix, so every row matches the LIKE and only the user
            // test filters.
            SqlCommand Comm = new SqlCommand("SELECT COUNT(*) FROM " + TableName + " WHERE Code LIKE @Code + '%' AND " + FieldName + " = @UserName", Conn);
            Comm.Parameters.AddWithValue("@Code", Code ?? "");
            Comm.Parameters.AddWithValue("@UserName", UserName ?? "");
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                Object Result = Comm.ExecuteScalar();
                if (Result != null)
                {
                    ResultValue = int.Parse(Result.ToString());
                }
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.CountCode：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 累计公文大小合计
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="TermString">条件表达式</param>
        /// <returns>公文大小合计</returns>
        public static long Length(string TableName, string TermString)
        {
            long ResultValue = 0;
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // Adds the body and ten attachment sizes per row, treating NULL as 0, then sums over
            // the rows. For a row with BodySize 100, File0Size NULL and File3Size 50, the row adds
            // 150.
            string SQL = "SELECT SUM(ISNULL(BodySize,0) + ISNULL(File0Size,0) + ISNULL(File1Size,0) + ISNULL(File2Size,0) + ISNULL(File3Size,0) + ISNULL(File4Size,0) + ISNULL(File5Size,0) + ISNULL(File6Size,0) + ISNULL(File7Size,0) + ISNULL(File8Size,0) + ISNULL(File9Size,0)) FROM " + TableName + " WHERE " + TermString;
            SqlCommand Comm = new SqlCommand(SQL, Conn);
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                Object Result = Comm.ExecuteScalar();
                // SUM over zero matching rows returns NULL, which arrives as DBNull, and the
                // result stays 0.
                if (Result != DBNull.Value)
                {
                    ResultValue = long.Parse(Result.ToString());
                }
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.CountSize：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 计算公文大小合计
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="Kind">类别</param>
        /// <returns>公文大小合计</returns>
        public static long CountSize(string TableName, string Kind)
        {
            long ResultValue = 0;
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // Unlike Length, this sums each column first and wraps each SUM in ISNULL. The total
            // is never NULL, even with no matching rows, and a column that is NULL everywhere adds
            // 0. Kind is matched as a prefix.
            string SQL = "SELECT ISNULL(SUM(BodySize), 0) + ISNULL(SUM(File0Size), 0) + ISNULL(SUM(File1Size), 0) + ISNULL(SUM(File2Size), 0) + ISNULL(SUM(File3Size), 0) + ISNULL(SUM(File4Size), 0) + ISNULL(SUM(File5Size), 0) + ISNULL(SUM(File6Size), 0) + ISNULL(SUM(File7Size), 0) + ISNULL(SUM(File8Size), 0) + ISNULL(SUM(File9Size), 0) FROM " + TableName + " WHERE Kind LIKE @Kind + '%'";
            SqlCommand Comm = new SqlCommand(SQL, Conn);
            Comm.Parameters.AddWithValue("@Kind", Kind ?? "");
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                Object Result = Comm.ExecuteScalar();
                if (Result != DBNull.Value)
                {
                    ResultValue = long.Parse(Result.ToString());
                }
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.CountSize：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 计算公文大小合计
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="UserName">用户名</param>
        /// <returns>公文大小合计</returns>
        public static long CountSize(string TableName, string FieldName, string UserName)
        {
            long ResultValue = 0;
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // FieldName names the column compared with the user, for example the owner column
            // passed by FileIsFull. UserName is bound as a parameter.
            string SQL = "SELECT ISNULL(SUM(BodySize), 0) + ISNULL(SUM(File0Size), 0) + ISNULL(SUM(File1Size), 0) + ISNULL(SUM(File2Size), 0) + ISNULL(SUM(File3Size), 0) + ISNULL(SUM(File4Size), 0) + ISNULL(SUM(File5Size), 0) + ISNULL(SUM(File6Size), 0) + ISNULL(SUM(File7Size), 0) + ISNULL(SUM(File8Size), 0) + ISNULL(SUM(File9Size), 0) FROM " + TableName + " WHERE " + FieldName + " = @UserName";
            SqlCommand Comm = new SqlCommand(SQL, Conn);
            Comm.Parameters.AddWithValue("@UserName", UserName ?? "");
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                Object Result = Comm.ExecuteScalar();
                if (Result != DBNull.Value)
                {
                    ResultValue = long.Parse(Result.ToString());
                }
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.CountSize：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 公文阅读统计
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="Id">公文ID</param>
        /// <param name="UserName">用户名</param>
        public static void MyView(string TableName, int Id, string UserName)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            string SQL = "";
            // An empty user name only bumps the view counter and time. The read list is left
            // alone.
            if (UserName == "")
            {
                SQL = "UPDATE " + TableName + " SET ViewAmount = ViewAmount + 1,ViewTime = getdate() Where Id=" + Id;
            }
            else
            {
                // Id is an int, so splicing it in keeps the statement a plain number comparison.
                SqlCommand Comm = new SqlCommand("SELECT ISNULL(RuleRead,''),ISNULL(RuleReadText,'') FROM " + TableName + " WHERE Id = " + Id + "", Conn);
                try
                {
                    string RuleRead = "";
                    string RuleReadText = "";
                    if (Conn.State != ConnectionState.Open)
                    {
                        Conn.Open();
                    }
                    SqlDataReader Reader = Comm.ExecuteReader();
                    // Lists are comma-wrapped, as in ",a,b,", so membership is tested with
                    // ",name,". For example, ",a," plus user b becomes ",a,b,", and a user already
                    // present changes nothing.
                    if (Reader.Read())
                    {
                        RuleRead = Reader[0].ToString();
                        RuleReadText = Reader[1].ToString();
                        if (RuleRead == "")
                        {
                            RuleRead = "," + UserName + ",";
                            // An empty list starts fresh with just this user. Its display text is
                            // the TrueName from system_UserDetail, or an empty string if there is
                            // none.
                            RuleReadText = Web.Lib.GetField("system_UserDetail", "TrueName", "UserName = '" + SafeText(UserName) + "'");
                        }
                        else if (RuleRead.IndexOf("," + UserName + ",") < 0)
                        {
                            RuleRead = RuleRead + UserName + ",";
                            RuleReadText = RuleReadText + "," + Web.Lib.GetField("system_UserDetail", "TrueName", "UserName = '" + SafeText(UserName) + "'");
                        }
                    }
                    // The reader is closed before the UPDATE runs, because an open SqlDataReader
                    // blocks any other command on the same connection.
                    Reader.Close();
                    Reader.Dispose();
                    // RuleRead is empty here only when no row had this Id, since a found row
                    // always gets at least ",name,". The plain counter update then matches
                    // nothing.
                    if (RuleRead == "")
                    {
                        SQL = "UPDATE " + TableName + " SET ViewAmount = ViewAmount + 1,ViewTime = getdate() Where Id=" + Id;
                    }
                    else
                    {
                        // The new lists are written back as quote-doubled literals together with
                        // the counter increment.
                        SQL = "UPDATE " + TableName + " SET ViewAmount = ViewAmount + 1,ViewTime = getdate(),RuleRead = '" + SafeText(RuleRead) + "',RuleReadText = '" + SafeText(RuleReadText) + "' Where Id=" + Id;
                    }
                }
                catch (Exception ex)
                {
                    //记录日志
                    Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.MyView：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
                }
                finally
                {
                    // Only the command is disposed. Conn stays open for the update that follows.
                    Comm.Dispose();
                }
            }
            // If the read above failed, SQL is still empty. ExecuteNonQuery then throws, and that
            // error is logged as well.
            SqlCommand UpdComm = new SqlCommand(SQL, Conn);
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                UpdComm.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.MyView：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
            }
            finally
            {
                UpdComm.Dispose();
                Conn.Close();
                Conn.Dispose();
            }
        }

        /// <summary>
        /// 公文回复统计
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="Id">公文ID</param>
        /// <param name="UserName">用户名</param>
        public static void MyRevert(string TableName, int Id, string UserName)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            string SQL = "";
            if (UserName == "")
            {
                // Same flow as MyView but for replies: it increments RevertAmount and RevertTime
                // and extends the RuleWrite and RuleWriteText lists.
                SQL = "UPDATE " + TableName + " SET RevertAmount = RevertAmount + 1,RevertTime = getdate() Where Id=" + Id;
            }
            else
            {
                SqlCommand Comm = new SqlCommand("SELECT ISNULL(RuleWrite,''),ISNULL(RuleWriteText,'') FROM " + TableName + " WHERE Id = " + Id + "", Conn);
                try
                {
                    string RuleWrite = "";
                    string RuleWriteText = "";
                    if (Conn.State != ConnectionState.Open)
                    {
                        Conn.Open();
                    }
                    SqlDataReader Reader = Comm.ExecuteReader();
                    if (Reader.Read())
                    {
                        RuleWrite = Reader[0].ToString();
                        RuleWriteText = Reader[1].ToString();
                        if (RuleWrite == "")
                        {
                            RuleWrite = "," + UserName + ",";
                            RuleWriteText = Web.Lib.GetField("system_UserDetail", "TrueName", "UserName = '" + SafeText(UserName) + "'");
                        }
                        else if (RuleWrite.IndexOf("," + UserName + ",") < 0)
                        {
                            RuleWrite = RuleWrite + UserName + ",";
                            RuleWriteText = RuleWriteText + "," + Web.Lib.GetField("system_UserDetail", "TrueName", "UserName = '" + SafeText(UserName) + "'");
                        }
                    }
                    // Closing the reader first lets the UPDATE reuse the same open connection.
                    Reader.Close();
                    Reader.Dispose();
                    if (RuleWrite == "")
                    {
                        SQL = "UPDATE " + TableName + " SET RevertAmount = RevertAmount + 1,RevertTime = getdate() Where Id=" + Id;
                    }
                    else
                    {
                        SQL = "UPDATE " + TableName + " SET RevertAmount = RevertAmount + 1,RevertTime = getdate(),RuleWrite = '" + SafeText(RuleWrite) + "',RuleWriteText = '" + SafeText(RuleWriteText) + "' Where Id=" + Id;
                    }
                }
                catch (Exception ex)
                {
                    //记录日志
                    Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.MyRevert：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
                }
                finally
                {
                    Comm.Dispose();
                }
            }
            SqlCommand UpdComm = new SqlCommand(SQL, Conn);
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                UpdComm.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.MyRevert：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
            }
            finally
            {
                UpdComm.Dispose();
                Conn.Close();
                Conn.Dispose();
            }
        }

        /// <summary>
        /// 设置权限
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="FieldName">字段名</param>
        /// <param name="Code">代码</param>
        /// <param name="UserName">用户名</param>
        public static void SetRule(string TableName, string FieldName, string Code, string UserName)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // An empty user name does nothing. The connection is created but never opened.
            if (UserName != "")
            {
                if (Conn.State != ConnectionState.Open)
                {
                    // The open happens before the try, so a connection failure propagates to the
                    // caller and is not logged.
                    Conn.Open();
                }
                // FieldName picks which permission column is read and rewritten, so one method
                // serves any comma-wrapped list column.
                SqlCommand Comm = new SqlCommand("SELECT " + FieldName + " FROM " + TableName + " WHERE Code = @Code", Conn);
                Comm.Parameters.AddWithValue("@Code", Code ?? "");
                try
                {
                    string RuleWrite = "";
                    Object Result = Comm.ExecuteScalar();
                    // No matching row gives null and nothing is written. A NULL column arrives as
                    // DBNull, which converts to an empty string and so starts a new list.
                    if (Result != null)
                    {
                        RuleWrite = Result.ToString();
                        if (RuleWrite == "")
                        {
                            // Examples: an empty list becomes ",u,". The list ",a," with user u
                            // becomes ",a,u,". A list already containing ",u," is written back
                            // unchanged.
                            RuleWrite = "," + UserName + ",";
                        }
                        else if (RuleWrite.IndexOf("," + UserName + ",") < 0)
                        {
                            RuleWrite = RuleWrite + UserName + ",";
                        }
                        if (RuleWrite != "")
                        {
                            // Runs on the same connection after ExecuteScalar has finished, so no
                            // reader is still open on it.
                            SqlCommand UpdComm = new SqlCommand("UPDATE " + TableName + " SET " + FieldName + " = @RuleWrite Where Code = @Code", Conn);
                            UpdComm.Parameters.AddWithValue("@RuleWrite", RuleWrite);
                            UpdComm.Parameters.AddWithValue("@Code", Code ?? "");
                            try
                            {
                                UpdComm.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                //记录日志
                                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.SetRule：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
                            }
                            finally
                            {
                                UpdComm.Dispose();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    //记录日志
                    Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.SetRule：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
                }
                finally
                {
                    Comm.Dispose();
                    Conn.Close();
                    Conn.Dispose();
                }
            }
        }

        /// <summary>
        /// 设置权限
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="FieldName">字段名</param>
        /// <param name="Id">ID</param>
        /// <param name="UserName">用户名</param>
        public static void SetRule(string TableName, string FieldName, int Id, string UserName)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            if (UserName != "")
            {
                // Same as the Code overload, except the row is picked by a numeric Id spliced into
                // the SQL, and the open happens inside the try.
                SqlCommand Comm = new SqlCommand("SELECT " + FieldName + " FROM " + TableName + " WHERE Id = " + Id + "", Conn);
                try
                {
                    if (Conn.State != ConnectionState.Open)
                    {
                        Conn.Open();
                    }
                    string RuleWrite = "";
                    Object Result = Comm.ExecuteScalar();
                    if (Result != null)
                    {
                        RuleWrite = Result.ToString();
                        if (RuleWrite == "")
                        {
                            RuleWrite = "," + UserName + ",";
                        }
                        else if (RuleWrite.IndexOf("," + UserName + ",") < 0)
                        {
                            RuleWrite = RuleWrite + UserName + ",";
                        }
                        if (RuleWrite != "")
                        {
                            SqlCommand UpdComm = new SqlCommand("UPDATE " + TableName + " SET " + FieldName + " = @RuleWrite Where Id=" + Id, Conn);
                            UpdComm.Parameters.AddWithValue("@RuleWrite", RuleWrite);
                            try
                            {
                                UpdComm.ExecuteNonQuery();
                            }
                            catch (Exception ex)
                            {
                                //记录日志
                                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.SetRule：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
                            }
                            finally
                            {
                                UpdComm.Dispose();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    //记录日志
                    Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.SetRule：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
                }
                finally
                {
                    Comm.Dispose();
                    Conn.Close();
                    Conn.Dispose();
                }
            }
        }

        /// <summary>
        /// 获取权限
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="FieldName">字段名</param>
        /// <param name="Code">代码</param>
        /// <returns>权限内容</returns>
        public static string GetRule(string TableName, string FieldName, string Code)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // ISNULL makes a NULL column come back as an empty string. A missing row makes
            // ExecuteScalar return null, which also leaves the result empty.
            SqlCommand Comm = new SqlCommand("SELECT ISNULL(" + FieldName + ",'') FROM " + TableName + " WHERE Code = @Code", Conn);
            Comm.Parameters.AddWithValue("@Code", Code ?? "");
            string ResultValue = "";
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                Object Result = Comm.ExecuteScalar();
                if (Result != null)
                {
                    ResultValue = Result.ToString();
                }
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.GetRule：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 获取权限
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="FieldName">字段名</param>
        /// <param name="Id">ID</param>
        /// <returns>权限内容</returns>
        public static string GetRule(string TableName, string FieldName, int Id)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // Id overload of GetRule: the same ISNULL handling, with the row chosen by numeric Id.
            SqlCommand Comm = new SqlCommand("SELECT ISNULL(" + FieldName + ",'') FROM " + TableName + " WHERE Id = " + Id + "", Conn);
            string ResultValue = "";
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                Object Result = Comm.ExecuteScalar();
                if (Result != null)
                {
                    ResultValue = Result.ToString();
                }
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.GetRule：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 另存为
        /// </summary>
        /// <param name="SourceTableName">源表名</param>
        /// <param name="TargetTableName">目标表名</param>
        /// <param name="Id">ID</param>
        /// <param name="UserName">用户名</param>
        public static void SaveAs(string SourceTableName, string TargetTableName, int Id, string UserName)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            StringBuilder SQL = new StringBuilder();
            // The column list and the SELECT list below match by position. RuleManage pairs with
            // @UserName and Body with the rewritten body; every other column copies through, Id
            // included.
            SQL.Append("INSERT INTO " + TargetTableName + " (Id,Kind, OrderNo, Priority, Subject, Body, BodySize, Comment, Memo, Url, Recipients, RecipientsText,Addresser,AddresserText, SendTime, ViewTime, ViewAmount, RevertAmount");
            SQL.Append(", RuleList, RuleRead, RuleWrite, RuleModify, RuleManage, File0, File0Name, File0Type, File0Size, File1, File1Name, File1Type, File1Size");
            SQL.Append(", File2, File2Name, File2Type, File2Size, File3, File3Name, File3Type, File3Size, File4, File4Name, File4Type, File4Size, File5, File5Name, File5Type, File5Size");
            SQL.Append(", File6, File6Name, File6Type, File6Size, File7, File7Name, File7Type, File7Size, File8, File8Name, File8Type, File8Size, File9, File9Name, File9Type, File9Size)");
            // Rewrites every occurrence of File.ashx? in the body to ReadFile.ashx?, so links
            // inside the copied body point to the other handler.
            SQL.Append(" SELECT Id,Kind, OrderNo, Priority, Subject, Replace(Body,'File.ashx?','ReadFile.ashx?'), BodySize, Comment, Memo, Url, Recipients, RecipientsText,Addresser,AddresserText, SendTime, ViewTime, ViewAmount, RevertAmount");
            SQL.Append(", RuleList, RuleRead, RuleWrite, RuleModify, @UserName, File0, File0Name, File0Type, File0Size, File1, File1Name, File1Type, File1Size");
            SQL.Append(", File2, File2Name, File2Type, File2Size, File3, File3Name, File3Type, File3Size, File4, File4Name, File4Type, File4Size, File5, File5Name, File5Type, File5Size");
            SQL.Append(", File6, File6Name, File6Type, File6Size, File7, File7Name, File7Type, File7Size, File8, File8Name, File8Type, File8Size, File9, File9Name, File9Type, File9Size");
            SQL.Append(" FROM " + SourceTableName + " WHERE Id = " + Id);
            SqlCommand Comm = new SqlCommand(SQL.ToString(), Conn);
            Comm.Parameters.AddWithValue("@UserName", UserName ?? "");
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                // Nothing is returned. A failure, including one from an Id already present in the
                // target, is only logged.
                Comm.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.SaveAs：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
            }
            finally
            {
                Comm.Dispose();
                Conn.Close();
                Conn.Dispose();
            }
        }

        /// <summary>
        /// 转发
        /// </summary>
        /// <param name="SourceTableName">源表名</param>
        /// <param name="TargetTableName">目标表名</param>
        /// <param name="Id">公文ID</param>
        /// <param name="UserName">账户名</param>
        /// <returns>复制出来公文的ID</returns>
        public static string CopyTo(string SourceTableName, string TargetTableName, int Id, string UserName)
        {
            string ResultValue = "";
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            StringBuilder SQL = new StringBuilder();
            // Copies the source row into a temporary table named # plus the source table name. The
            // INSERT then reads from that copy instead of from the source table.
            SQL.Append("SELECT * INTO #" + SourceTableName + " FROM " + SourceTableName + " WHERE Id = " + Id + ";");
            SQL.Append("INSERT INTO " + TargetTableName + " (Censor, Kind, OrderNo, Priority, Subject, Body, BodySize, Comment, Memo, Url,Addresser, SendTime, ViewTime, ViewAmount, RevertAmount");
            SQL.Append(", RuleList, RuleRead, RuleWrite, RuleModify, RuleManage, File0, File0Name, File0Type, File0Size, File1, File1Name, File1Type, File1Size");
            SQL.Append(", File2, File2Name, File2Type, File2Size, File3, File3Name, File3Type, File3Size, File4, File4Name, File4Type, File4Size, File5, File5Name, File5Type, File5Size");
            SQL.Append(", File6, File6Name, File6Type, File6Size, File7, File7Name, File7Type, File7Size, File8, File8Name, File8Type, File8Size, File9, File9Name, File9Type, File9Size)");
            // The new row gets Censor 0, the subject with a fixed prefix, and the caller as
            // Addresser. Id is not listed, so the target assigns it.
            SQL.Append(" SELECT 0,Kind, OrderNo, Priority, '转发：' + Subject, Body, BodySize, Comment, Memo, Url,@UserName, SendTime, ViewTime, ViewAmount, RevertAmount");
            // The five permission columns (RuleList to RuleManage) are set to NULL, so the
            // forwarded copy starts with no access lists.
            SQL.Append(", NULL, NULL, NULL, NULL, NULL, File0, File0Name, File0Type, File0Size, File1, File1Name, File1Type, File1Size");
            SQL.Append(", File2, File2Name, File2Type, File2Size, File3, File3Name, File3Type, File3Size, File4, File4Name, File4Type, File4Size, File5, File5Name, File5Type, File5Size");
            SQL.Append(", File6, File6Name, File6Type, File6Size, File7, File7Name, File7Type, File7Size, File8, File8Name, File8Type, File8Size, File9, File9Name, File9Type, File9Size");
            // Of these statements only the last returns rows, so ExecuteScalar reads the identity
            // from Select @@IDENTITY.
            SQL.Append(" FROM #" + SourceTableName + " WHERE Id = " + Id + ";DROP TABLE #" + SourceTableName + ";Select @@IDENTITY");
            SqlCommand Comm = new SqlCommand(SQL.ToString(), Conn);
            Comm.Parameters.AddWithValue("@UserName", UserName ?? "");
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                // A null scalar makes ToString throw, which is caught and leaves an empty string.
                // A DBNull identity also converts to an empty string.
                ResultValue = Comm.ExecuteScalar().ToString();
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.CopyTo：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 判断记录是否存在
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="TermString">条件</param>
        /// <returns>是否存在</returns>
        public static bool IsExist(string TableName, string TermString)
        {
            bool ResultValue = false;
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            SqlCommand Comm = new SqlCommand("SELECT Id FROM " + TableName + " WHERE " + TermString, Conn);
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                SqlDataReader Reader = Comm.ExecuteReader();
                // True as soon as the query returns at least one row. The rows themselves are
                // never read.
                if (Reader.HasRows == true)
                {
                    ResultValue = true;
                }
                Reader.Close();
                Reader.Dispose();
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.IsExist：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 附件空间是否已满
        /// </summary>
        /// <param name="UserName">用户名</param>
        /// <returns>是否已满</returns>
        public static bool FileIsFull(string UserName)
        {
            bool IsFull = false;
            long FileSpace;
            // A missing or non-numeric FileSpace leaves FileSpace at 0, so any usage, even none,
            // counts as full.
            long.TryParse(Web.Lib.GetField("system_UserDetail", "FileSpace", "UserName = '" + SafeText(UserName) + "'"), out FileSpace);
            // Sums the sizes of files the user manages, then uses integer division by 1024 twice.
            // For example, 3,500,000 becomes 3417 and then 3, which is then compared with
            // FileSpace.
            long FileWrite = CountSize("RenlaTia_File", "RuleManage", UserName) / 1024 / 1024;
            if (FileWrite >= FileSpace)
            {
                IsFull = true;
            }
            return IsFull;
        }

        /// <summary>
        /// 获取最大ID
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="TermString">条件表达式</param>
        /// <returns>最大ID</returns>
        public static int GetMaxId(string TableName, string TermString)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            SqlCommand Comm = new SqlCommand("SELECT MAX(Id) FROM " + TableName + " WHERE " + TermString, Conn);
            int ResultValue = 0;
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                Object Result = Comm.ExecuteScalar();
                // MAX over no rows gives DBNull, which is checked here so the result stays 0.
                if (Result != null && Result != DBNull.Value)
                {
                    ResultValue = int.Parse(Result.ToString());
                }
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.GetMaxId：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 获取记录（单条）中的若干字段
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="FieldName">字段名</param>
        /// <param name="TermString">条件表达式</param>
        /// <returns>数据行</returns>
        public static DataRow GetFields(string TableName, string FieldName, string TermString)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            SqlCommand Comm = new SqlCommand("SELECT " + FieldName + " FROM " + TableName + " WHERE " + TermString, Conn);
            DataRow ResultValue = null;
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                DataTable Result = new DataTable();
                Result.Load(Comm.ExecuteReader());
                // Only the first row is returned. No rows, or any error, gives null, which callers
                // such as GetUser check for.
                if (Result.Rows.Count > 0)
                {
                    ResultValue = Result.Rows[0];
                }
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.GetFields：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 执行查询语句获取记录
        /// </summary>
        /// <param name="sql">查询语句</param>
        /// <returns>记录</returns>
        public static DataTable GetTable(string sql)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // Runs any SQL text as given and loads whatever rows come back. Errors give an empty
            // table.
            SqlCommand Comm = new SqlCommand(sql, Conn);
            DataTable ResultValue = new DataTable();
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                ResultValue.Load(Comm.ExecuteReader());
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.GetTable：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 获取记录（单条）中的若干字段
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="FieldName">字段名</param>
        /// <param name="TermString">条件表达式</param>
        /// <returns>记录</returns>
        public static DataTable GetTable(string TableName, string FieldName, string TermString)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // Despite the summary, all matching rows are loaded, not just one.
            SqlCommand Comm = new SqlCommand("SELECT " + FieldName + " FROM " + TableName + " WHERE " + TermString, Conn);
            DataTable ResultValue = new DataTable();
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                ResultValue.Load(Comm.ExecuteReader());
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.GetTable：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 获取字段的值
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="FieldName">字段名</param>
        /// <param name="TermString">条件表达式</param>
        /// <returns>字段值</returns>
        public static string GetField(string TableName, string FieldName, string TermString)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            SqlCommand Comm = new SqlCommand("SELECT " + FieldName + " FROM " + TableName + " WHERE " + TermString, Conn);
            string ResultValue = "";
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                Object Result = Comm.ExecuteScalar();
                // ExecuteScalar takes the first column of the first row. No row gives null and a
                // NULL value gives DBNull, and both become an empty string.
                if (Result != null && Result != DBNull.Value)
                {
                    ResultValue = Result.ToString();
                }
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.GetField：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 执行SQL更新语句
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="UpdateExpr">更新表达式</param>
        /// <param name="TermString">条件表达式</param>
        /// <returns>是否更新成功</returns>
        public static bool SetField(string TableName, string UpdateExpr, string TermString)
        {
            bool ResultValue = false;
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            SqlCommand Comm = new SqlCommand("UPDATE " + TableName + " SET " + UpdateExpr + " WHERE " + TermString, Conn);
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                Comm.ExecuteNonQuery();
                // True means only that no exception occurred; an update matching zero rows also
                // returns true.
                ResultValue = true;
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.SetField：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 插入数据行
        /// </summary>
        /// <param name="TableName">数据表名</param>
        /// <param name="Fields">字段</param>
        /// <param name="Values">值</param>
        /// <returns>是否操作成功</returns>
        public static bool Insert(string TableName, string Fields, string Values)
        {
            bool ResultValue = false;
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            SqlCommand Comm = new SqlCommand("INSERT INTO " + TableName + " ( " + Fields + " ) VALUES ( " + Values + ")", Conn);
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                // The exception is swallowed without logging, so false is the only sign of
                // failure.
                Comm.ExecuteNonQuery();
                ResultValue = true;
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
            return ResultValue;
        }

        /// <summary>
        /// 职位任务自动分发
        /// </summary>
        /// <param name="obj"></param>
        public static void CopyTask(object obj)
        {
            int Count = 0;
            // Tasks are read from the database behind Web.Lib.ConnWeb and later inserted through
            // ConnRenlaTia, so two connections are involved.
            SqlConnection Conn = new SqlConnection(Web.Lib.ConnWeb);
            SqlDataAdapter Adapter = new SqlDataAdapter("GetUserTask", Conn);
            Adapter.SelectCommand.CommandType = CommandType.StoredProcedure;
            DataTable Result = new DataTable();
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                // Fill returns the number of rows loaded, and that number gates both later phases.
                Count = Adapter.Fill(Result);
                //标记记录已下达时间
                if (Count > 0)
                {
                    foreach (DataRow Data in Result.Rows)
                    {
                        // Setting FinishDate marks every row Modified, which is what makes the
                        // adapter send it to the UpdateCommand.
                        Data["FinishDate"] = DateTime.Now;
                    }
                    // Parameters map to the row columns FinishDate and Id by name. Update sends
                    // one statement per modified row and, once it succeeds, accepts the changes,
                    // leaving the rows Unchanged.
                    Adapter.UpdateCommand = new SqlCommand("Update system_UserTask Set FinishDate = @FinishDate Where Id = @Id", Conn);
                    Adapter.UpdateCommand.Parameters.Add("@FinishDate", SqlDbType.DateTime, 0, "FinishDate");
                    Adapter.UpdateCommand.Parameters.Add("@Id", SqlDbType.Int, 0, "Id");
                    Adapter.Update(Result);
                }
            }
            catch (Exception ex)
            {
                //记录日志，未标记下达时间的任务不分发
                Count = 0;
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.GetTask：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
            }
            finally
            {
                Adapter.Dispose();
                Conn.Close();
                Conn.Dispose();
            }
            // Count is reset to 0 when marking fails, so insertion only runs after the FinishDate
            // write-back has completed.
            if (Count > 0)
            {
                foreach (DataRow Data in Result.Rows)
                {
                    // SetAdded requires Unchanged rows, which the earlier Update left.
                    // ItemAdapter.Update then treats every row as new and runs the InsertCommand
                    // once per row.
                    Data.SetAdded();
                }
                SqlConnection AppConn = new SqlConnection(ConnRenlaTia);
                SqlDataAdapter ItemAdapter = new SqlDataAdapter();
                // Each parameter is filled from the row column of the same name. The stored
                // procedure's result therefore has to provide Station, StationText, Name,
                // Description, Cycle, BeginDate, EndDate and OrderId.
                ItemAdapter.InsertCommand = new SqlCommand("Insert Into RenlaTia_Task(Station, StationText,Name, Description, Cycle, BeginDate, EndDate,OrderId) Values(@Station, @StationText, @Name, @Description, @Cycle, @BeginDate, @EndDate,@OrderId)", AppConn);
                ItemAdapter.InsertCommand.Parameters.Add("@Station", SqlDbType.NVarChar, 50, "Station");
                ItemAdapter.InsertCommand.Parameters.Add("@StationText", SqlDbType.NVarChar, 50, "StationText");
                ItemAdapter.InsertCommand.Parameters.Add("@Name", SqlDbType.NVarChar, 250, "Name");
                ItemAdapter.InsertCommand.Parameters.Add("@Description", SqlDbType.NText, 0, "Description");
                ItemAdapter.InsertCommand.Parameters.Add("@Cycle", SqlDbType.NVarChar, 50, "Cycle");
                ItemAdapter.InsertCommand.Parameters.Add("@BeginDate", SqlDbType.DateTime, 0, "BeginDate");
                ItemAdapter.InsertCommand.Parameters.Add("@EndDate", SqlDbType.DateTime, 0, "EndDate");
                ItemAdapter.InsertCommand.Parameters.Add("@OrderId", SqlDbType.NVarChar, 50, "OrderId");
                try
                {
                    if (AppConn.State != ConnectionState.Open)
                    {
                        AppConn.Open();
                    }
                    ItemAdapter.Update(Result);
                    // Reports the number of tasks distributed. Count is the number of rows read,
                    // not a count returned by this insert.
                    Web.Lib.MyLog("系统日志", 0, Count.ToString() + " 项职位任务自动分发成功！", "", "Global.asax", "System");
                }
                catch (Exception ex)
                {
                    //记录日志
                    Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.CopyTask：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
                }
                finally
                {
                    Result.Dispose();
                    ItemAdapter.Dispose();
                    AppConn.Close();
                    AppConn.Dispose();
                }
            }
        }

        /// <summary>
        /// 监控超时任务
        /// </summary>
        /// <param name="obj"></param>
        public static void AffairMonitor(object obj)
        {
        }

        // 方法用于插入一行数据，并返回插入行的标识值
        /// <summary>
        /// 插入数据行
        /// </summary>
        /// <param name="TableName">数据表名</param>
        /// <param name="Fields">字段</param>
        /// <param name="Values">值</param>
        /// <returns>插入行的标识值</returns>
        public static int INS(string TableName, string Fields, string Values)
        {
            int ResultValue = 0;
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // SCOPE_IDENTITY runs in the same batch, so it returns the identity generated by this
            // INSERT rather than one from other sessions or triggers.
            SqlCommand Comm = new SqlCommand("INSERT INTO " + TableName + " ( " + Fields + " ) VALUES ( " + Values + ");SELECT SCOPE_IDENTITY()", Conn);
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                Object Result = Comm.ExecuteScalar();
                if (Result != null)
                {
                    // A table without an identity column makes SCOPE_IDENTITY return NULL.
                    // Convert.ToInt32 then throws on DBNull, and the rethrow below passes that to
                    // the caller.
                    ResultValue = Convert.ToInt32(Result);
                }
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.Insert：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
                // Unlike the other helpers, this one logs and then rethrows, so callers see insert
                // failures as exceptions.
                throw;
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
        /// 执行SQL更新语句
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="UpdateExpr">更新表达式</param>
        /// <param name="TermString">条件表达式</param>
        /// <returns>是否更新成功</returns>
        public static int UPD(string TableName, string UpdateExpr, string TermString)
        {
            int ResultValue = 0;
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            SqlCommand Comm = new SqlCommand("UPDATE " + TableName + " SET " + UpdateExpr + " WHERE " + TermString, Conn);
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                // The return is -1 when at least one row changed. Zero rows changed and any error
                // both return 0. For example, updating 3 rows gives -1.
                if (Comm.ExecuteNonQuery() != 0)
                {
                    ResultValue = -1;
                }
            }
            catch (Exception ex)
            {
                //记录日志
              Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.UPD：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 执行SQL删除语句
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <param name="TermString">条件表达式</param>
        /// <returns>是否删除成功</returns>
        public static int DEL(string TableName, string TermString)
        {
            int ResultValue = 0;
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // DELETE without FROM is accepted by T-SQL. TermString is the full condition, inserted
            // verbatim.
            SqlCommand Comm = new SqlCommand("DELETE " + TableName + " WHERE " + TermString, Conn);
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                // Same encoding as UPD: -1 when any row was removed, otherwise 0, including after
                // an error.
                if (Comm.ExecuteNonQuery() != 0)
                {
                    ResultValue = -1;
                }
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.DEL：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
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
        /// 获取表中刚增加记录ID值（该值等于当出一次成功执行的INSERT语句影响的最后一个表中生成的最新ID值）
        /// </summary>
        /// <param name="TableName">表名</param>
        /// <returns>刚增加记录ID值</returns>
        public static string GetMaxId(string TableName)
        {
            SqlConnection Conn = new SqlConnection(ConnRenlaTia);
            // IDENT_CURRENT reports the last identity generated for the named table by any session
            // or scope, so another user's insert can be returned.
            SqlCommand Comm = new SqlCommand("SELECT IDENT_CURRENT(@TableName)", Conn);
            Comm.Parameters.AddWithValue("@TableName", TableName ?? "");
            string ResultValue = "";
            try
            {
                if (Conn.State != ConnectionState.Open)
                {
                    Conn.Open();
                }
                Object Result = Comm.ExecuteScalar();
                if (Result != null)
                {
                    // An unknown table name yields NULL, which arrives as DBNull and converts to
                    // an empty string.
                    ResultValue = Result.ToString();
                }
            }
            catch (Exception ex)
            {
                //记录日志
                Web.Lib.MyLog("系统日志", 2, "RenlaTia.Lib.GetMaxId：" + ex.Message.Replace("'", "''"), "", ex.Source.Replace("'", "''"), "System");
            }
            finally
            {
                Comm.Dispose();
                Conn.Close();
                Conn.Dispose();
            }
            return ResultValue;
        }

        // 以下方法与 Web.Lib 相同，供 RenlaTia 命名空间内的页面调用
        public static string MyRule(string FieldName, string UserName, int Option) { return Web.Lib.MyRule(FieldName, UserName, Option); }
        public static bool InRule(string Rule, string UserName, int Option) { return Web.Lib.InRule(Rule, UserName, Option); }
        public static void MyLog(string Kind, int Grade, string Message, string Memo, string IP, string UserName) { Web.Lib.MyLog(Kind, Grade, Message, Memo, IP, UserName); }
        public static string ToJson(DataTable Table) { return Web.Lib.ToJson(Table); }
        public static string FmtJson(string Value) { return Web.Lib.FmtJson(Value); }
        public static string ToHexString(string Value) { return Web.Lib.ToHexString(Value); }

        /// <summary>
        /// 由文件类型（MIME）得到扩展名
        /// </summary>
        public static string ToExtName(string ContentType)
        {
            // A null content type is treated as empty, and matching is case-insensitive.
            string Type = (ContentType ?? "").ToLower();
            // The part after the slash is the fallback extension. Without a slash, IndexOf gives
            // -1, so the whole string is used.
            string Ext = Type.Substring(Type.IndexOf('/') + 1);
            // Known types are mapped first. For example, image/jpeg gives jpg,
            // application/vnd.ms-excel gives xls, and the OpenXML word and sheet types give docx
            // and xlsx.
            if (Type.Contains("jpeg") || Type.Contains("jpg")) return "jpg";
            if (Type.Contains("msword")) return "doc";
            if (Type.Contains("ms-excel")) return "xls";
            if (Type.Contains("wordprocessingml")) return "docx";
            if (Type.Contains("spreadsheetml")) return "xlsx";
            // Drops an x- prefix, so application/x-rar becomes rar and text/plain stays plain.
            return Ext.StartsWith("x-") ? Ext.Substring(2) : Ext;
        }
    }
}
