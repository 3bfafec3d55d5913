// Stand-in for EntitySpaces.Interfaces: nested transaction scopes over ADO.NET transactions, one per connection string.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace EntitySpaces.Interfaces
{
	/// <summary>Work to finish only once the outermost transaction has committed.</summary>
	public interface ICommittable
	{
		bool Commit();
	}

	/// <summary>
	/// A unit of work. Scopes nest per thread: a Required scope joins the transaction of the scope around
	/// it, a RequiresNew scope (or a Required one with none around it) is a root that owns one transaction
	/// per connection string. The root commits on Dispose when it and every scope that joined it called
	/// Complete; otherwise it rolls back. A None scope runs its commands outside any transaction.
	/// </summary>
	public class esTransactionScope : IDisposable
	{
		[ThreadStatic]
		private static List<esTransactionScope> stack;

		/// <summary>The scope that owns the transactions this scope runs in (itself for a root).</summary>
		private esTransactionScope root;

		/// <summary>Connection string to Transaction; filled on the root only.</summary>
		private IDictionary transactions;

		private List<ICommittable> commits;

		private readonly esTransactionScopeOption option;

		private readonly IsolationLevel isolationLevel;

		private bool complete;

		private bool rollbackOnly;

		private bool disposed;

		private class Transaction
		{
			public IDbConnection sqlCn;

			public IDbTransaction sqlTx;
		}

		public esTransactionScope()
			: this(esTransactionScopeOption.Required)
		{
		}

		public esTransactionScope(esTransactionScopeOption option)
			: this(option, IsolationLevel.ReadCommitted)
		{
		}

		public esTransactionScope(esTransactionScopeOption option, IsolationLevel isolationLevel)
		{
			this.option = option;
			this.isolationLevel = isolationLevel;

			esTransactionScope current = Current;
			if (option == esTransactionScopeOption.Required && current != null && current.option != esTransactionScopeOption.None)
			{
				this.root = current.root;
			}
			else
			{
				this.root = this;
				this.transactions = new Dictionary<string, Transaction>();
				this.commits = new List<ICommittable>();
			}

			if (stack == null)
				stack = new List<esTransactionScope>();
			stack.Add(this);
		}

		private static esTransactionScope Current
		{
			get { return stack == null || stack.Count == 0 ? null : stack[stack.Count - 1]; }
		}

		/// <summary>The option of the innermost scope on this thread, or None outside any scope.</summary>
		public static esTransactionScopeOption GetCurrentTransactionScopeOption()
		{
			esTransactionScope current = Current;
			return current == null ? esTransactionScopeOption.None : current.option;
		}

		public void Complete()
		{
			this.complete = true;
		}

		/// <summary>
		/// Gives the command a connection: inside a transactional scope the root's open connection and
		/// transaction for that connection string (made on first use), otherwise a new open connection
		/// that DeEnlist closes.
		/// </summary>
		public static void Enlist(IDbCommand command, string connectionString, Func<IDbConnection> createConnection)
		{
			esTransactionScope current = Current;
			if (current == null || current.option == esTransactionScopeOption.None)
			{
				IDbConnection connection = createConnection();
				connection.ConnectionString = connectionString;
				connection.Open();
				command.Connection = connection;
				return;
			}

			esTransactionScope root = current.root;
			Transaction transaction = (Transaction)root.transactions[connectionString];
			if (transaction == null)
			{
				IDbConnection connection = createConnection();
				connection.ConnectionString = connectionString;
				connection.Open();
				transaction = new Transaction();
				transaction.sqlCn = connection;
				try
				{
					transaction.sqlTx = connection.BeginTransaction(root.isolationLevel);
				}
				catch
				{
					connection.Dispose();
					throw;
				}
				root.transactions[connectionString] = transaction;
			}

			command.Connection = transaction.sqlCn;
			command.Transaction = transaction.sqlTx;
		}

		/// <summary>Closes the command's connection unless a transaction scope owns it.</summary>
		public static void DeEnlist(IDbCommand command)
		{
			if (command.Transaction == null && command.Connection != null)
			{
				command.Connection.Dispose();
				command.Connection = null;
			}
		}

		/// <summary>Runs item.Commit() once the outermost transaction has committed (at once outside any transaction).</summary>
		public static void AddForCommit(ICommittable item)
		{
			esTransactionScope current = Current;
			if (current == null || current.option == esTransactionScopeOption.None)
				item.Commit();
			else
				current.root.commits.Add(item);
		}

		public void Dispose()
		{
			if (this.disposed)
				return;
			this.disposed = true;

			if (stack != null)
				stack.Remove(this);

			if (this.root != this)
			{
				if (!this.complete)
					this.root.rollbackOnly = true;
				return;
			}

			bool commit = this.complete && !this.rollbackOnly;
			List<Transaction> open = new List<Transaction>();
			foreach (Transaction transaction in this.transactions.Values)
				open.Add(transaction);
			this.transactions.Clear();

			try
			{
				foreach (Transaction transaction in open)
				{
					if (commit)
						transaction.sqlTx.Commit();
					else
						transaction.sqlTx.Rollback();
				}
			}
			finally
			{
				foreach (Transaction transaction in open)
					transaction.sqlCn.Dispose();
			}

			if (commit)
			{
				foreach (ICommittable item in this.commits)
					item.Commit();
			}
			this.commits.Clear();
		}
	}
}
