/*
 * Wraps a GPSession and loads SQL text from scripts embedded in this assembly. Each read of PTInfo
 * builds a new PTInfo, which queries the database again.
 */
using System;
using System.Reflection;
using System.Resources;
using LannoTro.GPFramework;

namespace LannoTro.PT;

/// <summary />
public class PTSession
{
	private GPSession _gpSession;

	private static ResourceManager _sqlResources;

	/// <summary />
	public PTInfo PTInfo => new PTInfo(_gpSession);

	static PTSession()
	{
		// Runs once, before any static member such as GetSql is first used.
		_sqlResources = new ResourceManager("LannoTro.PT.Resources.SqlScripts", Assembly.GetExecutingAssembly());
	}

	/// <summary />
	public PTSession(GPSession gpSession)
	{
		if (gpSession == null)
		{
			throw new ArgumentNullException("gpSession");
		}
		_gpSession = gpSession;
	}

	/// <summary>
	/// Returns the script text for a resource name such as PTInfo.GetPTSetup.
	/// </summary>
	internal static string GetSql(string scriptName)
	{
		return _sqlResources.GetString(scriptName);
	}
}
