-- 城市卡片：拖动时跟着指针走，松手时落在哪个地区（触发区）就交给 Game 判断；
-- 放错或没落进地区就回到原处。
local Game = require 'geo_8_1_01.Game'

local home
local zone

function Awake()
    home = self.transform.position
end

function OnDrag(eventData)
    if Game.placed[self.gameObject.name] then
        return
    end
    self.transform.position = CS.UnityEngine.Vector3(eventData.position.x, eventData.position.y, 0)
end

function OnEndDrag(eventData)
    if Game.placed[self.gameObject.name] then
        return
    end
    if zone == nil or not Game.Place(self.gameObject.name, zone) then
        self.transform.position = home
    end
end

function OnTriggerEnter(other)
    zone = other.gameObject.name
end

function OnTriggerExit(other)
    if zone == other.gameObject.name then
        zone = nil
    end
end
