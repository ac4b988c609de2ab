/*
 * Wraps one database connection and runs commands through it. For the "Advantage.Data.Provider"
 * name it builds an AdsConnection directly, and for any other provider name it gets a connection
 * from the matching DbProviderFactory. Every Execute overload ends up in a four-argument version,
 * which opens the connection, builds the command with CreateCommand and, for DataSet, scalar and
 * non-query results, closes the connection again. DataReader calls leave the connection open. For
 * Advantage they also keep the command and extended reader in public fields, so Dispose and
 * BlobImport can reach them. CreateParameter builds parameters from the same factory as the
 * connection.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

using Advantage.Data.Provider;
using System.IO;

namespace tManager
{
    public class DbClient : IDisposable
    {
        // Access dependent resources.
        private IDbConnection   _connection;
        /// <summary>
        /// Set by both branches of InitializeConnection. ExecuteDataSet uses it to create the data
        /// adapter and CreateParameter uses it to create parameters.
        /// </summary>
        private DbProviderFactory _factory;
        /// <summary>
        /// Assigned only in the Advantage branch of InitializeConnection, so it stays null for
        /// every other provider and all provider checks then take the generic path.
        /// </summary>
        public string Provider;
        /// <summary>
        /// Set only for the Advantage provider; it is then the same object as _connection.
        /// </summary>
        public AdsConnection adsConn;
        /// <summary>
        /// Holds the command from the most recent Advantage ExecuteDataReader or
        /// ExecuteExtDataReader call, replacing any earlier one; Dispose unprepares it.
        /// </summary>
        public AdsCommand adsCmd;

        /// <summary>
        /// The reader from the most recent Advantage reader call, which BlobImport writes into and
        /// Dispose closes if it is still open.
        /// </summary>
        public AdsExtendedReader adsExtReader;

        /// <summary>
        /// Looks the name up in the application's connectionStrings configuration. An empty name
        /// throws ArgumentException, an unknown name throws InvalidOperationException, and the
        /// entry's ProviderName picks the branch in InitializeConnection.
        /// </summary>
        public DbClient(string connectionStringName)
        {
            if (String.IsNullOrEmpty(connectionStringName))
            {
                throw (new ArgumentException("There must be given a connection string name!"));
            }

            ConnectionStringSettings connectionStringSettings = null;

            if (ConfigurationManager.ConnectionStrings[connectionStringName] != null)
            {
                connectionStringSettings = ConfigurationManager.ConnectionStrings[connectionStringName];
            }
            else
            {
                // Throw an exception
                throw (new InvalidOperationException(String.Format("The connection string settings for {0} could not be found!",
                    connectionStringName)));
            }

            // Initialize the connection
            InitializeConnection(connectionStringSettings.ProviderName,
                connectionStringSettings.ConnectionString);
        }

        /// <summary>
        /// Passes both values straight on without checking them, so an unknown provider name fails
        /// in InitializeConnection.
        /// </summary>
        public DbClient(string dbProvider, string connectionString)
        {
            InitializeConnection(dbProvider, connectionString);
        }

        /// <summary>
        /// Only sets up the connection object; it is not opened until OpenConnection runs. The
        /// provider name must match "Advantage.Data.Provider" exactly to skip DbProviderFactories
        /// and use AdsFactory.Instance.
        /// </summary>
        private void InitializeConnection(string providerName, string connectionString)
        {
            if (providerName == "Advantage.Data.Provider")
            {
                adsConn = new AdsConnection();
                adsConn.ConnectionString = connectionString;
                Provider = providerName;
                _connection = adsConn;
                _factory = AdsFactory.Instance;
            }
            else
            {
                _factory = DbProviderFactories.GetFactory(providerName);
                if (_factory == null)
                {
                    // Throw an exception
                    throw (new InvalidOperationException(String.Format("The factory for data provider {0} could not be found!",
                        providerName)));
                }

                // Create the connection
                _connection = _factory.CreateConnection();
                _connection.ConnectionString = connectionString;
            }
        }
        /// <summary>
        /// Opens only when the connection is not already open, so a connection left open by a
        /// DataReader call is reused by the next command.
        /// </summary>
        private void OpenConnection()
        { 
            if (Provider == "Advantage.Data.Provider")
            {
                if (adsConn.State != ConnectionState.Open) adsConn.Open();
            }
            else 
                if (_connection != null && _connection.State != ConnectionState.Open) _connection.Open();
        }

        /// <summary>
        /// The Advantage branch closes without checking state, while the generic branch skips a
        /// connection that is already closed.
        /// </summary>
        private void CloseConnection()
        { 
            if (Provider == "Advantage.Data.Provider")
            {
                adsConn.Close();
            }
            else 
                if (_connection != null && _connection.State != ConnectionState.Closed) _connection.Close();
        }
        /// <summary>
        /// Free any resources held by DbClient.
        /// </summary>
        public void Dispose()
        {
            // For Advantage the order is: close the open reader, close the connection, flush the
            // pool, then unprepare the last command. The pool flush is a static call on
            // AdsConnection, not tied to this instance.
            if (Provider == "Advantage.Data.Provider")
            {
                if (adsExtReader != null && !adsExtReader.IsClosed)
                    adsExtReader.Close();
                if (adsConn.State != ConnectionState.Closed) adsConn.Close();
                AdsConnection.FlushConnectionPool();
                adsCmd?.Unprepare();
            }
            else
                if (_connection != null)
                {
                    // Closes before disposing, so a connection left open by a DataReader call is
                    // shut here.
                    CloseConnection();
                    _connection.Dispose();
                }
            }
        /// <summary>
        /// Get a ConnectionString for this connection.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                // Reads from _connection, which holds the AdsConnection in the Advantage case, so
                // this works for both kinds of provider.
                return _connection.ConnectionString;
            }
        }

        public int CommandTimeout { get; set; }

        #region DataSet methods

        /// <summary>
        /// Execute a stored procedure and return all
        /// data in a DataSet object.
        /// </summary>
        public DataSet ExecuteDataSet(string procedureName, IDataParameter[] parameters)
        {
            return ExecuteDataSet(CommandType.StoredProcedure, procedureName, parameters);
        }

        /// <summary>
        /// Execute a command of the specified command
        /// type and return all data in a DataSet object.
        /// </summary>
        public DataSet ExecuteDataSet(CommandType commandType, string commandText, IDataParameter[] parameters)
        {
            // Every three-argument Execute overload supplies the same fixed timeout of 60000.
            return ExecuteDataSet(commandType, commandText, parameters, 60000);
        }

        /// <summary>
        /// Execute a command of the specified command type and
        /// return all data in a DataSet object.
        /// </summary>
        public DataSet ExecuteDataSet(CommandType commandType, string commandText, IDataParameter[] parameters, int commandTimeout)
        {
            // Create return value
            DataSet returnValue = new DataSet();

            // Execute an IDbCommand using the ADO.NET 2.0
            //  DbDataAdapter class to populate a DataSet object
            OpenConnection();
            // The cast is needed because DbDataAdapter.SelectCommand takes a DbCommand, while
            // CreateCommand returns IDbCommand.
            DbCommand cmd = (DbCommand)CreateCommand(commandType, commandText, parameters, commandTimeout);
            DbDataAdapter adapter = _factory.CreateDataAdapter();
            adapter.SelectCommand = cmd;
            // Fill adds one DataTable to the DataSet for each result set the command returns.
            adapter.Fill(returnValue);
            // The connection is closed once the DataSet is filled, so the returned data no longer
            // depends on it.
            CloseConnection();

            return returnValue;
        }

        #endregion

        #region DataReader methods

        /// <summary>
        /// Execute a stored procedure and return all
        /// data in a DataReader object.
        /// </summary>
        public IDataReader ExecuteDataReader(string procedureName, IDataParameter[] parameters)
        {
            return ExecuteDataReader(CommandType.StoredProcedure, procedureName, parameters);
        }

        /// <summary>
        /// Execute a command of a specified command type
        /// and return all data as a DataReader object.
        /// </summary>
        public IDataReader ExecuteDataReader(CommandType commandType, string commandText, IDataParameter[] parameters = null)
        {
            return ExecuteDataReader(commandType, commandText, parameters, 60000);
        }
        /// <summary>
        /// Execute a command of a specified command type and
        /// return all data as a DataReader object.
        /// </summary>
        public IDataReader ExecuteDataReader(CommandType commandType, string commandText, IDataParameter[] parameters, int commandTimeout)
        {
            // The connection stays open after this method returns, because the caller's reader
            // still reads from it. It is closed by a later non-reader call or by Dispose.
            OpenConnection();
            if (Provider == "Advantage.Data.Provider")
            {
                // The cast holds because in the Advantage branch _connection is an AdsConnection,
                // so its commands are AdsCommands.
                adsCmd = (AdsCommand)CreateCommand(commandType, commandText, parameters, commandTimeout);

                adsExtReader = adsCmd.ExecuteExtendedReader();
                return adsExtReader;
            }
            else 
                return CreateCommand(commandType, commandText, parameters, commandTimeout).ExecuteReader();
        }
        /// <summary>
        /// Uses adsConn directly, so it only works with the Advantage provider. It never calls
        /// OpenConnection, takes no parameters and sets no timeout, so the connection must already
        /// be open.
        /// </summary>
        public AdsExtendedReader ExecuteExtDataReader(CommandType commandType, string commandText)
        {
            adsCmd = adsConn.CreateCommand();
            adsCmd.CommandText = commandText;

            adsExtReader = adsCmd.ExecuteExtendedReader();
            return adsExtReader;
        }
        #endregion

        #region ExecuteScalar methods

        /// <summary>
        /// Execute a stored procedure and return the
        /// result as an instance of object.
        /// </summary>
        public object ExecuteScalar(string procedureName, IDataParameter[] parameters)
        {
            return ExecuteScalar(CommandType.StoredProcedure, procedureName, parameters);
        }

        /// <summary>
        /// Execute a command of a specified command type
        /// and return the result as an instance of object.
        /// </summary>
        public object ExecuteScalar(CommandType commandType, string commandText, IDataParameter[] parameters)
        {
            return ExecuteScalar(commandType, commandText, parameters, 60000);
        }

        /// <summary>
        /// Execute a command of a specified command type and
        /// return the result as an instance of object.
        /// </summary>
        public object ExecuteScalar(CommandType commandType, string commandText, IDataParameter[] parameters,
            int commandTimeout)
        {
            OpenConnection();
            // Returns the first column of the first row, as IDbCommand.ExecuteScalar defines it.
            object returnValue = CreateCommand(commandType, commandText, parameters, commandTimeout).ExecuteScalar();
            CloseConnection();

            return returnValue;
        }

        #endregion

        #region ExecuteNonQuery methods

        /// <summary>
        /// Execute a stored procedure.
        /// </summary>
        public int ExecuteNonQuery(string procedureName, IDataParameter[] parameters)
        {
            return ExecuteNonQuery(CommandType.StoredProcedure, procedureName, parameters);
        }

        /// <summary>
        /// Execute a command of a specified command type.
        /// </summary>
        public int ExecuteNonQuery(CommandType commandType, string commandText, IDataParameter[] parameters)
        {
            return ExecuteNonQuery(commandType, commandText, parameters, 60000);
        }

        /// <summary>
        /// Execute a command of a specified command type.
        /// </summary>
        public int ExecuteNonQuery(CommandType commandType, string commandText, IDataParameter[] parameters,
            int commandTimeout)
        {
            OpenConnection();
            // The return value is the affected-row count reported by the provider.
            int returnValue = CreateCommand(commandType, commandText, parameters, commandTimeout).ExecuteNonQuery();
            CloseConnection();

            return returnValue;
        }

        #endregion

        #region helper methods
        private IDbCommand CreateCommand(CommandType commandType, string commandText, IDataParameter[] parameters, int commandTimeout)
        {
            // The command comes from _connection, so it runs on this client's connection.
            // Parameters are added in array order, and a null array adds none.
            IDbCommand command = _connection.CreateCommand();
            command.CommandTimeout = commandTimeout;
            command.CommandText = commandText;
            command.CommandType = commandType;

            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    command.Parameters.Add(parameter);
                }
            }

            return command;
        }

        /// <summary>
        /// Shortcut for an input parameter with a value.
        /// </summary>
        public IDataParameter CreateParameter(string parameterName, DbType dbType, int size, object value)
        {
            return CreateParameter(parameterName, dbType, size, ParameterDirection.Input, value);
        }

        public IDataParameter CreateParameter(string parameterName, DbType dbType, int size,
            ParameterDirection parameterDirection)
        {
            // Passes a null value, for parameters such as output parameters whose value the
            // database fills in.
            return CreateParameter(parameterName, dbType, size, parameterDirection, null);
        }

        public IDataParameter CreateParameter(string parameterName, DbType dbType,
            int size, ParameterDirection parameterDirection, object value)
        {
            // Created by the connection's own factory, so the parameter type matches what the
            // connection's commands accept.
            DbParameter parameter = _factory.CreateParameter();
            parameter.ParameterName = parameterName;
            parameter.Direction = parameterDirection;
            parameter.DbType = dbType;
            parameter.Value = value;
            parameter.Size = size;

            return parameter;
        }
        #endregion

        /// <summary>
        /// Streams a file into the Field column of the current row of adsExtReader in chunks of
        /// 2048 bytes; reader is used only to look up the column ordinal. For a 5000-byte file, two
        /// full chunks go to offsets 0 and 2048, then the last 904 bytes go to offset 4096. For an
        /// exact multiple, such as 4096 bytes, the final call writes zero bytes at offset 4096.
        /// Does nothing unless the provider is Advantage.
        /// </summary>
        public void BlobImport(IDataReader reader, AdsExtendedReader reader2, string Filename, string Field)
        {
            if (Provider == "Advantage.Data.Provider")
            {
                int FileSize = 0;
                int BufferSize = 2048;
                int offset = 0;
                byte[] buffer = new byte[BufferSize];

                //read the file
                FileStream stream = new FileStream(Filename, FileMode.Open, FileAccess.Read);
                BinaryReader BR = new BinaryReader(stream);
                // Convert.ToInt32 throws OverflowException for a file longer than Int32.MaxValue
                // bytes. The total size is passed with every SetBytes call.
                FileSize = Convert.ToInt32(stream.Length);
                int col = reader.GetOrdinal(Field);
                buffer = BR.ReadBytes(BufferSize);

                //loop until we've read all the bytes
                while (buffer.Length == BufferSize)
                {
                    //place the buffer into the result object
                    adsExtReader.SetBytes(col, offset, FileSize, buffer, 0, BufferSize);
                    //assign the next set of bytes to the buffer
                    buffer = BR.ReadBytes(BufferSize);
                    //incrememt the offset
                    offset = offset + BufferSize;
                }

                // and we need to set the bytes to null after the last read
                // or we'll get leftover bytes from the previous file read
                adsExtReader.SetBytes(col, offset, FileSize, buffer, 0,
                  buffer.Length);

                //we're done with the readers and streams
                BR.Close();
                // The streams are closed only on this path, so an exception thrown by SetBytes
                // leaves the file open.
                stream.Close();
            }
        }

        public void BlobExport()
        {
            if (Provider == "Advantage.Data.Provider")
            { }
        }
    }
}
