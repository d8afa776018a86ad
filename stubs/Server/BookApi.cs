// Book endpoints of the stand-in server, from data.books.json: grades and semesters, the
// categories (subjects) with their book and knowledge-point counts, the books with their chapters,
// lessons and knowledge points (each with Published and Free flags), the home page's book list,
// the hot and the searchable knowledge points, the ad banner, and the daily sign-in streak.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    /// <summary>The sign-in streak of each phone and the day it last grew.</summary>
    public sealed class SignState
    {
        public readonly Dictionary<string, (int Days, DateTime Last)> Streaks = new Dictionary<string, (int, DateTime)>();
        public bool Loaded;
    }

    public static class BookApi
    {
        public static void Register(ApiServer s)
        {
            s.Route("Common/GetGradeAll", r => Reply.Ok(r.Server.Data["grades"].DeepClone()));
            s.Route("Common/GetBookSemester", r => Reply.Ok(r.Server.Data["semesters"].DeepClone()));
            s.Route("Book/GetCategoryList", GetCategoryList);
            s.Route("Book/GetHomeBookList", GetHomeBookList);
            s.Route("Book/GetBookDetail", GetBookDetail);
            s.Route("Book/GetBookList", GetBookList);
            s.Route("Book/HotBookNode", HotBookNode);
            s.Route("Book/SearchBookNode", SearchBookNode);
            s.Route("Ad/GetAdPic", GetAdPic);
            s.Route("User/GetSignDay", r => AccountApi.WithUser(r, u =>
            {
                // A streak lasts while the user signs in every day.
                var (days, last) = Streak(r, u);
                return days > 0 && last >= DateTime.Today.AddDays(-1) ? Reply.Ok(days) : Reply.Fail("未签到", -1);
            }));
            s.Route("User/SignIn", r => AccountApi.WithUser(r, u =>
            {
                var (days, last) = Streak(r, u);
                if (last == DateTime.Today) return Reply.Fail("今日已签到");
                days = last == DateTime.Today.AddDays(-1) ? days + 1 : 1;
                Signs(r).Streaks[(string)u["Phone"]] = (days, DateTime.Today);
                return Reply.Ok(days, "签到成功");
            }));
        }

        static IEnumerable<JsonObject> List(Request r, string key) => r.Server.Data[key].AsArray().OfType<JsonObject>();

        static string NameOf(Request r, string list, JsonNode id) =>
            (string)List(r, list).FirstOrDefault(x => (int)x["Id"] == (int)id)?["Name"] ?? "";

        /// <summary>The published books; a grade id of "null", "" or -1 means every grade.</summary>
        static IEnumerable<JsonObject> Books(Request r, string gradeId = null)
        {
            bool all = string.IsNullOrEmpty(gradeId) || gradeId == "null" || gradeId == "-1";
            return List(r, "books").Where(b => (bool)b["Published"] && (all || ((int)b["GradeId"]).ToString() == gradeId));
        }

        static JsonObject Book(Request r, int id) => Books(r).FirstOrDefault(b => (int)b["Id"] == id);

        static IEnumerable<JsonObject> Published(JsonNode nodes) =>
            nodes?.AsArray().OfType<JsonObject>().Where(n => (bool)n["Published"]) ?? Enumerable.Empty<JsonObject>();

        /// <summary>A book's published knowledge points: a lesson marked LastNode is one itself.</summary>
        static IEnumerable<JsonObject> Points(JsonObject book) =>
            Published(book["Chapter"]).SelectMany(c => Published(c["ChildNode"]))
                .SelectMany(l => (bool)l["LastNode"] ? new[] { l } : Published(l["ChildNode"]));

        /// <summary>The names the app shows with a book, looked up from its ids.</summary>
        static JsonObject Named(Request r, JsonObject book)
        {
            var json = (JsonObject)book.DeepClone();
            json["CategoryName"] = NameOf(r, "categories", book["CategoryId"]);
            json["GradeName"] = NameOf(r, "grades", book["GradeId"]);
            json["grade"] = NameOf(r, "grades", book["GradeId"]);
            json["SemesterName"] = NameOf(r, "semesters", book["SemesterId"]);
            json["Semester"] = NameOf(r, "semesters", book["SemesterId"]);
            json["KPointCount"] = Points(book).Count();
            return json;
        }

        static Reply GetCategoryList(Request r)
        {
            var books = Books(r, r.Str("GradeId")).ToList();
            var list = new JsonArray();
            foreach (JsonObject c in List(r, "categories"))
            {
                var mine = books.Where(b => (int)b["CategoryId"] == (int)c["Id"]).ToList();
                list.Add(new JsonObject
                {
                    ["Id"] = c["Id"].DeepClone(),
                    ["Name"] = c["Name"].DeepClone(),
                    ["CountBook"] = mine.Count,
                    ["BookNodesCount"] = mine.Sum(b => Points(b).Count()),
                });
            }
            return Reply.Ok(list);
        }

        static Reply GetHomeBookList(Request r)
        {
            var list = new JsonArray();
            foreach (JsonObject b in Books(r, r.Str("GradeId")).Where(b => (int)b["CategoryId"] == r.Int("CategoryId")))
            {
                JsonObject named = Named(r, b);
                list.Add(new JsonObject
                {
                    ["Id"] = b["Id"].DeepClone(),
                    ["Name"] = b["Name"].DeepClone(),
                    ["CategoryId"] = b["CategoryId"].DeepClone(),
                    ["CategoryName"] = named["CategoryName"].DeepClone(),
                    ["GradeId"] = b["GradeId"].DeepClone(),
                    ["GradeName"] = named["GradeName"].DeepClone(),
                    ["SemesterName"] = named["SemesterName"].DeepClone(),
                    ["KPointCount"] = named["KPointCount"].DeepClone(),
                    ["LearningCount"] = b["LearningCount"].DeepClone(),
                    ["Free"] = b["Free"].DeepClone(),
                });
            }
            return Reply.Ok(list);
        }

        static Reply GetBookDetail(Request r)
        {
            JsonObject book = Book(r, r.Int("BookId"));
            return book == null ? Reply.Fail("课本不存在") : Reply.Ok(Named(r, book));
        }

        /// <summary>The library filter: an empty id list matches every grade, category or semester.</summary>
        static Reply GetBookList(Request r)
        {
            List<int> Ids(string key) => (r.Body[key] as JsonArray)?.Select(n => (int)n).ToList() ?? new List<int>();
            List<int> grades = Ids("GradeIds"), categories = Ids("CategoryIds"), semesters = Ids("SemesterIds");
            var rows = Books(r).Where(b => (grades.Count == 0 || grades.Contains((int)b["GradeId"]))
                && (categories.Count == 0 || categories.Contains((int)b["CategoryId"]))
                && (semesters.Count == 0 || semesters.Contains((int)b["SemesterId"]))).ToList();
            return Reply.Ok(Page(r, rows.Select(b =>
            {
                JsonObject named = Named(r, b);
                return new JsonObject
                {
                    ["id"] = b["Id"].DeepClone(),
                    ["Name"] = b["Name"].DeepClone(),
                    ["CategoryName"] = named["CategoryName"].DeepClone(),
                    ["GradeName"] = named["GradeName"].DeepClone(),
                    ["BookNodesCount"] = named["KPointCount"].DeepClone(),
                    ["Price"] = b["Price"].DeepClone(),
                };
            }).ToList()));
        }

        /// <summary>{total, rows} of one page (pageSize, pageIndex from 1).</summary>
        static JsonObject Page(Request r, List<JsonObject> all)
        {
            int size = r.Int("pageSize") > 0 ? r.Int("pageSize") : all.Count;
            int index = Math.Max(1, r.Int("pageIndex"));
            var rows = new JsonArray();
            foreach (JsonObject row in all.Skip((index - 1) * size).Take(size)) rows.Add(row);
            return new JsonObject { ["total"] = all.Count, ["rows"] = rows };
        }

        /// <summary>Every published knowledge point as a search row.</summary>
        static IEnumerable<JsonObject> PointRows(Request r) =>
            Books(r).SelectMany(b =>
            {
                JsonObject named = Named(r, b);
                return Points(b).Select(p => new JsonObject
                {
                    ["Id"] = p["Id"].DeepClone(),
                    ["Name"] = p["Name"].DeepClone(),
                    ["BookId"] = b["Id"].DeepClone(),
                    ["CategoryName"] = named["CategoryName"].DeepClone(),
                    ["GradeName"] = named["GradeName"].DeepClone(),
                    ["SemesterName"] = named["SemesterName"].DeepClone(),
                    ["Free"] = p["Free"].DeepClone(),
                });
            });

        static Reply HotBookNode(Request r)
        {
            var rows = PointRows(r).ToList();
            var list = new JsonArray();
            foreach (JsonNode id in r.Server.Data["hotBookNodes"].AsArray().Take(r.Int("Count")))
            {
                JsonObject row = rows.FirstOrDefault(p => (int)p["Id"] == (int)id);
                if (row != null) list.Add(row);
            }
            return Reply.Ok(list);
        }

        static Reply SearchBookNode(Request r)
        {
            string key = (r.Str("Key") ?? "").Trim();
            if (key.Length == 0) return Reply.Fail("请输入关键字");
            return Reply.Ok(Page(r, PointRows(r).Where(p => ((string)p["Name"]).Contains(key)).ToList()));
        }

        static Reply GetAdPic(Request r)
        {
            var ads = List(r, "ads").Where(a => (int)a["Type"] == r.Int("Type")).Select(a => (JsonObject)a.DeepClone()).ToList();
            return Reply.Ok(Page(r, ads));
        }

        static SignState Signs(Request r)
        {
            SignState state = r.Server.GetState<SignState>("sign");
            if (!state.Loaded)
            {
                state.Loaded = true;
                foreach (var pair in r.Server.Data["signDays"].AsObject())
                    state.Streaks[pair.Key] = ((int)pair.Value, DateTime.Today);
            }
            return state;
        }

        static (int Days, DateTime Last) Streak(Request r, JsonObject user)
        {
            Signs(r).Streaks.TryGetValue((string)user["Phone"] ?? "", out var streak);
            return streak;
        }
    }
}
