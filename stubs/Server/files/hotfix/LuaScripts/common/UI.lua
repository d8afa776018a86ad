-- 通用界面工具：按路径取组件、挂按钮回调、把排行榜数据写成文字。
local UI = {}

local Text = typeof(CS.UnityEngine.UI.Text)
local Button = typeof(CS.UnityEngine.UI.Button)

-- root 下 path 处的 Text
function UI.Text(root, path)
    return root:Find(path):GetComponent(Text)
end

-- 给 root 下 path 处的按钮挂上点击回调
function UI.OnClick(root, path, fn)
    root:Find(path):GetComponent(Button).onClick:AddListener(fn)
end

-- 排行榜（Game/GetGameRanks 的 data，JSON 文字）逐行写成“名次. 昵称 分数分”
function UI.RankLines(json)
    local rows = CS.VExtend.ToJsonData(json)
    local lines = {}
    for i = 0, rows.Count - 1 do
        local row = rows:get_Item(i)
        lines[#lines + 1] = string.format('%d. %s %d分', CS.VExtend.JGetInt(row, 'Rank', 0),
            CS.VExtend.JGetString(row, 'NickName'), CS.VExtend.JGetInt(row, 'Score', 0))
    end
    if #lines == 0 then
        return '暂无排行'
    end
    return table.concat(lines, '\n')
end

return UI
