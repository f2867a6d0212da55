-- Entry script, run by LuaManager once Lua has started.
require "Localize"
