-- PC 教学界面（TeachCtrl 的 Lua 部分）：显示网页给的教学页，上一页 / 下一页 / 退出交给 TeachCtrl。
-- 每次界面被重新打开（或 TeachCtrl 发来命令）时读 initData_ 与 cmd_。
local UI = require 'common.UI'

local Teach = CS.TeachCtrl
local pageText

function Awake()
    local canvas = self.transform:Find('Canvas')
    pageText = UI.Text(canvas, 'Page')
    UI.OnClick(canvas, 'Prev', function()
        Teach.PrePage()
    end)
    UI.OnClick(canvas, 'Next', function()
        Teach.NextPage()
    end)
    UI.OnClick(canvas, 'Exit', function()
        Teach.Exit(nil)
    end)
    -- 启动热更已完成：关闭加载界面
    CS.EventMgr.GetInst():EventTrigger(6000)
end

function OnEnable()
    local ctrl = Teach.Instance
    local cmd = ctrl.cmd_
    if cmd ~= nil and cmd ~= '' then
        local args = CS.VExtend.ToJsonData(cmd)
        if CS.VExtend.JGetString(args, 0) == 'ModifyTeachPageStr' then
            ctrl.initData_ = CS.VExtend.JGetString(args, 1)
        end
    end
    pageText.text = ctrl.initData_ or ''
end
