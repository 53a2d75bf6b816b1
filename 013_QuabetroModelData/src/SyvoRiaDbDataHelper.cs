/*
 * Wraps one MySQL connection and one command so a caller can run a query and consume its rows,
 * either as a filled DataTable or through a reader callback. The connection opens on the first
 * Execute and stays open for later Execute calls until Dispose, so one instance can run its
 * command repeatedly; parameters must be added before the Execute that needs them.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using Quabetro.Infrastructure;


namespace Quabetro.Model.Data
{
    internal sealed class SyvoRiaDbDataHelper : IDisposable
    {
        /// <summary>
        /// Read once when the type is first used; every instance shares it.
        /// </summary>
        private static readonly string ConnectionString = Constants.ConnectionString;


        private bool _isDisposed;
        private MySqlCommand _command;
        private MySqlConnection _connection;


        public SyvoRiaDbDataHelper(string cmdText, CommandType commandType)
        {
            _connection = new MySqlConnection(ConnectionString);
            _command = new MySqlCommand(cmdText, _connection) {CommandType = commandType};
        }

        public void AddInputParm(string parameterName, MySqlDbType dbType, Object value)
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException("connection has been disposed");
            }
            _command.Parameters.Add(parameterName, dbType).Value = value;
        }

        public DataTable Execute(string tableName)
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException("connection has been disposed");
            }
            if (_connection.State != ConnectionState.Open)
            {
                _connection.Open();
            }
            using (var adpt = new MySqlDataAdapter(_command))
            {
                DataTable table = new DataTable(tableName);
                // Fill adds a column for each result column and a row for each result row to the
                // new table, which carries the given name.
                adpt.Fill(table);
                return table;
            }
        }

        public void Execute(Action<IDataReader> action)
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException("connection has been disposed");
            }
            if (_connection.State != ConnectionState.Open)
            {
                _connection.Open();
            }
            using (var reader = _command.ExecuteReader())
            {
                // The callback runs once per row; with no rows it is never called.
                while (reader.Read())
                {
                    action(reader);
                }
            }
        }

        public T Execute<T>(Func<IDataReader, T> action)
        {
            if (_isDisposed)
            {
                throw new ObjectDisposedException("connection has been disposed");
            }
            if (_connection.State != ConnectionState.Open)
            {
                _connection.Open();
            }
            using (var reader = _command.ExecuteReader())
            {
                // The callback gets the reader before any Read call and must consume everything it
                // needs, since the reader is disposed as soon as it returns.
                return action(reader);
            }
        }

        public void Dispose()
        {
            // Nulling each field after disposing makes a second Dispose do nothing, and the flag
            // makes every later Execute or AddInputParm throw ObjectDisposedException.
            _isDisposed = true;
            if (_connection != null)
            {
                _connection.Dispose();
                _connection = null;
            }
            if (_command != null)
            {
                _command.Dispose();
                _command = null;
            }
        }
    }
}
