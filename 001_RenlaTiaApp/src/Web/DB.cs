/*
 * Maps two tables of the system database for LINQ to SQL. Each DB instance is a separate context
 * on the ConnWeb connection string, and each property returns the queryable table for its mapped
 * class. Fields marked [Column] bind to columns of the same name. Code and UserName are the
 * primary keys that the context uses to track rows and build updates.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace Web
{
    /// <summary>
    /// 系统库的 LINQ to SQL 数据上下文
    /// </summary>
    public class DB : DataContext
    {
        /// <summary>
        /// A context caches the rows it reads, so one instance should not be kept across unrelated
        /// requests.
        /// </summary>
        public DB() : base(Lib.ConnWeb)
        {
        }

        public Table<system_Applications> system_Applications
        {
            get { return GetTable<system_Applications>(); }
        }

        public Table<system_UserDetail> system_UserDetail
        {
            get { return GetTable<system_UserDetail>(); }
        }
    }

    /// <summary>
    /// 应用菜单
    /// </summary>
    [Table(Name = "dbo.system_Applications")]
    public class system_Applications
    {
        [Column(IsPrimaryKey = true)] public string Code;
        [Column] public string ParentCode;
        [Column] public string Name;
        [Column] public string Url;
        [Column] public string PhoneUrl;
        [Column] public string Target;
        [Column] public string IconType;
        [Column] public string Roles;
        [Column] public string Args;
        [Column] public int Number;
        [Column] public bool Enable;
        [Column] public bool Phone;
    }

    /// <summary>
    /// 用户信息
    /// </summary>
    [Table(Name = "dbo.system_UserDetail")]
    public class system_UserDetail
    {
        [Column(IsPrimaryKey = true)] public string UserName;
        [Column] public string Interest;
    }
}
