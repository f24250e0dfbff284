/*
 * Loads Comment objects from table SY04200 for one company, either one by id or all rows. Each
 * call opens its own connection from the company and builds a Comment from each row the reader
 * yields.
 */
using System;
using System.Data;
using System.Collections.Generic;

namespace LannoTro.GPFramework
{
	public class CommentFactory
	{
		#region Private Variables

		Company _company;

		#endregion

		#region Constructor

		internal CommentFactory(Company company)
		{
			if (company == null) { throw new ArgumentNullException("company"); }
			
			_company = company;
		}

		#endregion

		#region Public Properties

		public Company Company
		{ get { return _company; } }

		#endregion

		#region Public Methods

		public Comment GetById(string commentId)
		{
			Comment comment;
			using (IDbConnection conn = _company.CreateConnection())
			{
				using (IDbCommand command = conn.CreateCommand())
				{
					command.CommandText = "SELECT * FROM [dbo].[SY04200] WHERE [COMMNTID] = @CommentIdParam";

					IDbDataParameter p = command.CreateParameter();
					p.ParameterName = "@CommentIdParam";
					p.DbType = DbType.String;
					// The id is sent exactly as given, untrimmed, while Comment.Id holds the
					// trimmed column value.
					p.Value = commentId;
					command.Parameters.Add(p);

					using (IDataReader reader = command.ExecuteReader())
					{
						// A missing id throws ArgumentOutOfRangeException, named "Comment Id",
						// instead of returning null. When several rows match, only the first is
						// used.
						if (!reader.Read())
						{
							throw new ArgumentOutOfRangeException("Comment Id", commentId, "Comment not found.");
						}

						comment = new Comment(_company, reader);
					}
				}
			}

			return comment;
		}

		public List<Comment> GetAll()
		{
			List<Comment> comments = new List<Comment>();

			using (IDbConnection conn = _company.CreateConnection())
			{
				using (IDbCommand command = conn.CreateCommand())
				{
					command.CommandText = "SELECT * FROM [dbo].[SY04200]";

					using (IDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							comments.Add(new Comment(_company, reader));
						}
					}

					// An empty table gives an empty list.
					return comments;
				}
			}
		}

		#endregion
	}
}
