-- 地理八年级上·秦岭—淮河一线：把城市卡片拖到它所在的地区（北方地区 / 南方地区）。
-- 各卡片脚本与主脚本共用这张表：答案、得分、已放好的卡片。
local Game = {
    name = 'geo_8_1_01',
    answers = { Harbin = 'North', Beijing = 'North', Guangzhou = 'South', Haikou = 'South' },
    zoneNames = { North = '北方地区', South = '南方地区' },
    score = 0,
    placed = {},
    onChange = nil,
}

-- 新的一局
function Game.Reset(onChange)
    Game.score = 0
    Game.placed = {}
    Game.onChange = onChange
    onChange(Game.score, '')
end

function Game.Count()
    local n = 0
    for _ in pairs(Game.placed) do
        n = n + 1
    end
    return n
end

-- 卡片 card 放进了地区 zone：放对得 10 分并留在那里；放错提示并退回。返回是否放对。
function Game.Place(card, zone)
    if Game.placed[card] then
        return true
    end
    local right = Game.answers[card] == zone
    local tip
    if right then
        Game.placed[card] = zone
        Game.score = Game.score + 10
        tip = '正确！'
    else
        tip = '再想想：它不在' .. (Game.zoneNames[zone] or zone)
    end
    if Game.Count() == 4 then
        tip = '全部完成，可以提交成绩了'
    end
    Game.onChange(Game.score, tip)
    return right
end

return Game
