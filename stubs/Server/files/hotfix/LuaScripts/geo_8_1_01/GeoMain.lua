-- 地理八年级上·秦岭—淮河一线 课件主脚本：先放片头动画（AnimationPlay 放完后显示游戏界面），
-- 再显示得分与提示，提交成绩并读取排行榜，返回退出课件。
local Game = require 'geo_8_1_01.Game'
local UI = require 'common.UI'

local scoreText
local tipText
local ranksText

function Awake()
    local canvas = self.transform:Find('Canvas')
    scoreText = UI.Text(canvas, 'Score')
    tipText = UI.Text(canvas, 'Tip')
    ranksText = UI.Text(canvas, 'Ranks')
    Game.Reset(function(score, tip)
        scoreText.text = '得分：' .. score
        tipText.text = tip
    end)
    UI.OnClick(canvas, 'Submit', Submit)
    UI.OnClick(canvas, 'Back', function()
        CS.VExtend.QuitKnowledgePointStudy()
    end)
end

function Start()
    -- 课件已就绪：关闭加载界面
    CS.EventMgr.GetInst():EventTrigger(6000)
    self.transform:Find('Intro'):GetComponent(typeof(CS.AnimationPlay)):Init()
end

function Submit()
    local net = CS.VNetMgr.Instance
    tipText.text = '正在提交……'
    net:SaveGameStatus(Game.name, Game.score, function(ok, data)
        if not ok then
            tipText.text = '成绩保存失败，请先登录'
            return
        end
        tipText.text = '成绩已保存'
        net:GetGameRanks(Game.name, 10, function(ok2, ranks)
            if ok2 then
                ranksText.text = UI.RankLines(ranks)
            else
                ranksText.text = '排行榜读取失败'
            end
        end)
    end)
end
