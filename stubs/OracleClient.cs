// Stand-in for Oracle's client (Oracle.ManagedDataAccess.Client) and, with oracle.sql, for its
// database: every statement is handed to PostgreSQL through Npgsql. Only the members the library
// calls are here. The connection string is Npgsql's.
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public enum OracleDbType { Char, Date, NChar, Varchar2 }

    public class OracleConnection : IDisposable
    {
        internal NpgsqlConnection moConnection;

        public OracleConnection(string tcConnectionstring)
        {
            moConnection = new NpgsqlConnection(tcConnectionstring);
        }

        public ConnectionState State => moConnection.State;

        public void Open() => moConnection.Open();

        public void Close() => moConnection.Close();

        public void Dispose() => moConnection.Dispose();

        public OracleCommand CreateCommand() => new OracleCommand(null, this);

        public OracleTransaction BeginTransaction() => new OracleTransaction(this, moConnection.BeginTransaction());
    }

    public class OracleTransaction : IDisposable
    {
        internal NpgsqlTransaction moTransaction;

        internal OracleTransaction(OracleConnection toConnection, NpgsqlTransaction toTransaction)
        {
            Connection = toConnection;
            moTransaction = toTransaction;
        }

        // As with Oracle's client, a committed or rolled back transaction has no connection.
        public OracleConnection Connection { get; private set; }

        public void Commit()
        {
            moTransaction.Commit();
            Connection = null;
        }

        public void Rollback()
        {
            moTransaction.Rollback();
            Connection = null;
        }

        public void Dispose() => moTransaction.Dispose();
    }

    public class OracleParameter : IDisposable
    {
        public OracleParameter(string tcName, object toValue)
        {
            ParameterName = tcName;
            Value = toValue;
        }

        // The PostgreSQL type is taken from the value, as Npgsql does.
        public OracleParameter(string tcName, OracleDbType tnType)
        {
            ParameterName = tcName;
        }

        public string ParameterName { get; }

        public object Value { get; set; }

        public void Dispose()
        {
        }
    }

    public class OracleParameterCollection
    {
        internal List<OracleParameter> maParameters = new List<OracleParameter>();

        public OracleParameter Add(OracleParameter toParameter)
        {
            maParameters.Add(toParameter);
            return toParameter;
        }

        public OracleParameter Add(string tcName, OracleDbType tnType) => Add(new OracleParameter(tcName, tnType));

        public void Clear() => maParameters.Clear();
    }

    public class OracleCommand : IDisposable
    {
        // A string literal, a :name placeholder, sysdate, or Oracle's number(p,s) type.
        private static readonly Regex moTokens = new Regex(@"'[^']*'|(?<!:):([A-Za-z_]\w*)|\bsysdate\b|\bnumber\s*\(", RegexOptions.IgnoreCase);
        // Oracle's outer join "and a.x=b.y(+)"; group 2 is the outer table's alias.
        private static readonly Regex moOuterjoin = new Regex(@"\s+and\s+(\w+\.\w+\s*=\s*(\w+)\.\w+)\s*\(\+\)", RegexOptions.IgnoreCase);

        public OracleCommand()
        {
        }

        public OracleCommand(string tcCommandtext, OracleConnection toConnection)
        {
            CommandText = tcCommandtext;
            Connection = toConnection;
        }

        public string CommandText { get; set; }

        public OracleConnection Connection { get; set; }

        public OracleTransaction Transaction { get; set; }

        public OracleParameterCollection Parameters { get; } = new OracleParameterCollection();

        public bool BindByName { get; set; }

        public int ArrayBindCount { get; set; }

        // Each statement's Npgsql command is disposed when it has run; nothing is held here.
        public void Dispose()
        {
        }

        /// <summary>
        /// Runs the statement once, or once for each element of the parameters' arrays when
        /// ArrayBindCount is set, and returns the rows affected in all.
        /// </summary>
        public int ExecuteNonQuery()
        {
            int lnRows = 0;
            for (int lnRow = 0; lnRow < Math.Max(ArrayBindCount, 1); lnRow++)
            {
                using (NpgsqlCommand loCommand = Translate(lnRow))
                {
                    lnRows += loCommand.ExecuteNonQuery();
                }
            }
            return lnRows;
        }

        /// <summary>
        /// The PostgreSQL form of the statement: :name placeholders become $n, bound by position
        /// or, with BindByName, by name; sysdate, number(p,s) and (+) outer joins are rewritten.
        /// </summary>
        internal NpgsqlCommand Translate(int tnRow)
        {
            NpgsqlCommand loCommand = new NpgsqlCommand();
            string lcSql = CommandText;
            Match loJoin = moOuterjoin.Match(lcSql);
            if (loJoin.Success)
            {
                lcSql = lcSql.Remove(loJoin.Index, loJoin.Length);
                lcSql = new Regex(@",\s*([\w.]+\s+" + loJoin.Groups[2].Value + @")\b", RegexOptions.IgnoreCase).Replace(lcSql, " left join $1 on " + loJoin.Groups[1].Value, 1);
            }
            loCommand.CommandText = moTokens.Replace(lcSql, loMatch =>
            {
                if (loMatch.Value.StartsWith("'"))
                {
                    return loMatch.Value;
                }
                if (!loMatch.Groups[1].Success)
                {
                    return loMatch.Value.StartsWith("n", StringComparison.OrdinalIgnoreCase) ? "numeric(" : "localtimestamp";
                }
                OracleParameter loParameter = BindByName
                    ? Parameters.maParameters.Find(loItem => string.Equals(loItem.ParameterName, loMatch.Groups[1].Value, StringComparison.OrdinalIgnoreCase))
                    : Parameters.maParameters[loCommand.Parameters.Count];
                object loValue = ArrayBindCount > 0 ? ((Array)loParameter.Value).GetValue(tnRow) : loParameter.Value;
                loCommand.Parameters.Add(new NpgsqlParameter { Value = loValue ?? DBNull.Value });
                return "$" + loCommand.Parameters.Count;
            });
            loCommand.Connection = Connection.moConnection;
            loCommand.Transaction = Transaction?.moTransaction;
            return loCommand;
        }
    }

    public class OracleDataAdapter : IDisposable
    {
        private readonly OracleCommand moCommand;

        public OracleDataAdapter()
        {
        }

        public OracleDataAdapter(string tcSql, OracleConnection toConnection)
        {
            moCommand = new OracleCommand(tcSql, toConnection);
        }

        public OracleDataAdapter(OracleCommand toCommand)
        {
            moCommand = toCommand;
        }

        /// <summary>
        /// Adds the query's rows to the table and returns their count. PostgreSQL folds names to
        /// lower case, so each column takes the spelling its name has in the query.
        /// </summary>
        public int Fill(DataTable toTable)
        {
            int lnRows;
            using (NpgsqlCommand loCommand = moCommand.Translate(0))
            using (NpgsqlDataAdapter loAdapter = new NpgsqlDataAdapter(loCommand))
            {
                lnRows = loAdapter.Fill(toTable);
            }
            foreach (DataColumn loColumn in toTable.Columns)
            {
                Match loName = Regex.Match(moCommand.CommandText, @"\b" + Regex.Escape(loColumn.ColumnName) + @"\b(?=\s*(,|from\b))", RegexOptions.IgnoreCase);
                if (loName.Success)
                {
                    loColumn.ColumnName = loName.Value;
                }
            }
            return lnRows;
        }

        public void Dispose()
        {
        }
    }
}
