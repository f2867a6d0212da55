-- The languages the game ships.
Localize = {}

function Localize.getAllLanguage()
	return "zh_cn,en_us,th_th"
end
