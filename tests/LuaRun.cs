using System;
using System.IO;
using LuaInterface;

/// <summary>
/// Lua as the program binds it, and scripts the tests write.
/// </summary>
public static class LuaRun
{
	public static LuaState Bound()
	{
		LuaState lua = new LuaState();
		LuaBinder.Bind(lua);
		DelegateFactory.Init();
		return lua;
	}

	/// <summary>
	/// Runs the code as the body of a function given the arguments, and returns its results.
	/// </summary>
	public static object[] Run(this LuaState lua, string code, params object[] args)
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests-lua");
		string name = "chunk" + Guid.NewGuid().ToString("N");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, name + ".lua"), "function " + name + "(...)\n" + code + "\nend");
		lua.AddSearchPath(dir);
		lua.DoFile(name);
		return lua.GetFunction(name).Call(args);
	}

	/// <summary>
	/// The message of the error the code raises.
	/// </summary>
	public static string Error(this LuaState lua, string code, params object[] args)
	{
		return (string)lua.Run("local ok, err = pcall(function(...)\n" + code + "\nend, ...)\nassert(not ok, 'no error')\nreturn err", args)[0];
	}
}
