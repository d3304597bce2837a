// Stand-in for Cyvivia.Common's model provider (the maker's table mapper). It builds parameterized SELECT,
// UPDATE and INSERT statements from the mappings that a provider registers, and runs them on SQLite through the
// Master connection source (see SqlDbAccess.cs).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using Cyvivia.Common.Expressions;

namespace Cyvivia.Common
{
    public enum DatabaseSourceTypeEnum
    {
        Master
    }

    public class ConnectionSource
    {
        public ConnectionSource(string connectionString, DatabaseSourceTypeEnum sourceType)
        {
            ConnectionString = connectionString;
            SourceType = sourceType;
        }

        public string ConnectionString { get; }
        public DatabaseSourceTypeEnum SourceType { get; }
    }

    /// <summary>
    /// Maps a model property to a table column. A null value of a column that allows no null is stored as
    /// the default value; an identity column is filled in by the database on insert.
    /// </summary>
    public class ModelDataAttribute : Attribute
    {
        public ModelDataAttribute(string propertyName, string columnName, DbType dbType, bool isKey, bool isIdentity, bool allowNull, bool insertable, bool updatable, object defaultValue = null)
        {
            PropertyName = propertyName;
            ColumnName = columnName;
            DbType = dbType;
            IsKey = isKey;
            IsIdentity = isIdentity;
            AllowNull = allowNull;
            Insertable = insertable;
            Updatable = updatable;
            DefaultValue = defaultValue;
        }

        public string PropertyName { get; }
        public string ColumnName { get; }
        public DbType DbType { get; }
        public bool IsKey { get; }
        public bool IsIdentity { get; }
        public bool AllowNull { get; }
        public bool Insertable { get; }
        public bool Updatable { get; }
        public object DefaultValue { get; }
    }

    public static class ModelProvider
    {
        private static readonly Dictionary<Type, ModelDataAttribute[]> models = new Dictionary<Type, ModelDataAttribute[]>();

        public static void InitializeModelAttribute<T>(params ModelDataAttribute[] attributes)
        {
            models[typeof(T)] = attributes;
        }

        internal static ModelDataAttribute[] GetModelAttributes(Type type)
        {
            return models[type];
        }
    }

    public abstract class SqlDbProvider<T> where T : class, new()
    {
        private readonly string connectionString;

        protected SqlDbProvider()
        {
            CreateSplitDataSourceList();
        }

        protected SqlDbProvider(string connStr) : this()
        {
            connectionString = connStr;
        }

        public abstract string DataSourceName { get; }

        protected abstract IEnumerable<ConnectionSource> LoadConnectionSource();

        protected abstract void CreateSplitDataSourceList();

        private static ModelDataAttribute[] Columns
        {
            get { return ModelProvider.GetModelAttributes(typeof(T)); }
        }

        public T Single(ModelSelectProperties<T> select)
        {
            using (DbConnection conn = Open())
            using (DbCommand command = conn.CreateCommand())
            {
                string where = select.ToWhere(command);
                command.CommandText = "select " + string.Join(",", Columns.Select(c => c.ColumnName)) + " from " + DataSourceName
                    + (where.Length > 0 ? " where " + where : "") + " limit 1";
                using (DbDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                    {
                        return null;
                    }
                    T model = new T();
                    foreach (ModelDataAttribute column in Columns)
                    {
                        var property = typeof(T).GetProperty(column.PropertyName);
                        object value = reader[column.ColumnName];
                        Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                        property.SetValue(model, value is DBNull ? null : Convert.ChangeType(value, type));
                    }
                    return model;
                }
            }
        }

        public void Update(T model)
        {
            using (DbConnection conn = Open())
            using (DbCommand command = conn.CreateCommand())
            {
                command.CommandText = "update " + DataSourceName
                    + " set " + string.Join(",", Columns.Where(c => c.Updatable).Select(c => c.ColumnName + "=" + AddParameter(command, c, model)))
                    + " where " + string.Join(" and ", Columns.Where(c => c.IsKey).Select(c => c.ColumnName + "=" + AddParameter(command, c, model)));
                command.ExecuteNonQuery();
            }
        }

        public void Add(T model)
        {
            using (DbConnection conn = Open())
            using (DbCommand command = conn.CreateCommand())
            {
                ModelDataAttribute[] columns = Columns.Where(c => c.Insertable).ToArray();
                command.CommandText = "insert into " + DataSourceName + " (" + string.Join(",", columns.Select(c => c.ColumnName))
                    + ") values (" + string.Join(",", columns.Select(c => AddParameter(command, c, model))) + ")";
                command.ExecuteNonQuery();
                ModelDataAttribute identity = Columns.FirstOrDefault(c => c.IsIdentity);
                if (identity != null)
                {
                    command.CommandText = "select last_insert_rowid()";
                    var property = typeof(T).GetProperty(identity.PropertyName);
                    property.SetValue(model, Convert.ChangeType(command.ExecuteScalar(), property.PropertyType));
                }
            }
        }

        private DbConnection Open()
        {
            DbConnection conn = SqlDbAccess.CreateConnection(connectionString ?? LoadConnectionSource().First(c => c.SourceType == DatabaseSourceTypeEnum.Master).ConnectionString);
            conn.Open();
            return conn;
        }

        private static string AddParameter(DbCommand command, ModelDataAttribute column, T model)
        {
            object value = typeof(T).GetProperty(column.PropertyName).GetValue(model);
            if (value == null && !column.AllowNull)
            {
                value = column.DefaultValue;
            }
            return ModelSelectProperties<T>.AddParameter(command, column.DbType, value);
        }
    }
}

namespace Cyvivia.Common.Expressions
{
    /// <summary>
    /// Conditions on a model: == between a mapped property and a value, joined by &&. Each value becomes a
    /// parameter of the statement.
    /// </summary>
    public class ModelSelectProperties<T>
    {
        private readonly List<Expression<Func<T, bool>>> conditions = new List<Expression<Func<T, bool>>>();

        public ModelSelectProperties<T> WhereAnd(Expression<Func<T, bool>> condition)
        {
            conditions.Add(condition);
            return this;
        }

        internal string ToWhere(DbCommand command)
        {
            return string.Join(" and ", conditions.Select(c => Translate(c.Body, command)));
        }

        private static string Translate(Expression node, DbCommand command)
        {
            BinaryExpression binary = (BinaryExpression)node;
            if (node.NodeType == ExpressionType.AndAlso)
            {
                return "(" + Translate(binary.Left, command) + " and " + Translate(binary.Right, command) + ")";
            }
            if (node.NodeType != ExpressionType.Equal)
            {
                throw new NotSupportedException(node.ToString());
            }
            string property = ((MemberExpression)binary.Left).Member.Name;
            ModelDataAttribute column = ModelProvider.GetModelAttributes(typeof(T)).First(c => c.PropertyName == property);
            object value = Expression.Lambda(binary.Right).Compile().DynamicInvoke();
            return column.ColumnName + "=" + AddParameter(command, column.DbType, value);
        }

        internal static string AddParameter(DbCommand command, DbType type, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = "@p" + command.Parameters.Count;
            parameter.DbType = type;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
            return parameter.ParameterName;
        }
    }
}
