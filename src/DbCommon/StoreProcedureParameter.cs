using System.Data;

namespace DbCommon
{
    /// <summary>
    /// One parameter of a stored-procedure call: an input with its value, or an output with its size.
    /// </summary>
    public class StoreProcedureParameter
    {
        public DbType DbType { get; private set; }
        public ParameterDirection Direction { get; private set; }
        public string Name { get; private set; }
        public object Value { get; private set; }
        public int Size { get; private set; }

        public StoreProcedureParameter(DbType dbType, ParameterDirection direction, string name, object value)
        {
            DbType = dbType;
            Direction = direction;
            Name = name;
            Value = value;
        }

        public StoreProcedureParameter(DbType dbType, ParameterDirection direction, string name, int size)
            : this(dbType, direction, name, null)
        {
            Size = size;
        }
    }
}
