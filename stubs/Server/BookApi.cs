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

        internal static string NameOf(Request r, string list, JsonNode id) =>
            (string)List(r, list).FirstOrDefault(x => (int)x["Id"] == (int)id)?["Name"] ?? "";

        /// <summary>The published books; a grade id of "null", "" or -1 means every grade.</summary>
        static IEnumerable<JsonObject> Books(Request r, string gradeId = null)
        {
            bool all = string.IsNullOrEmpty(gradeId) || gradeId == "null" || gradeId == "-1";
            return List(r, "books").Where(b => (bool)b["Published"] && (all || ((int)b["GradeId"]).ToString() == gradeId));
        }

        internal static JsonObject Book(Request r, int id) => Books(r).FirstOrDefault(b => (int)b["Id"] == id);

        static IEnumerable<JsonObject> Published(JsonNode nodes) =>
            nodes?.AsArray().OfType<JsonObject>().Where(n => (bool)n["Published"]) ?? Enumerable.Empty<JsonObject>();

        /// <summary>A book's published knowledge points: a lesson marked LastNode is one itself.</summary>
        static IEnumerable<JsonObject> Points(JsonObject book) =>
            Published(book["Chapter"]).SelectMany(c => Published(c["ChildNode"]))
                .SelectMany(l => (bool)l["LastNode"] ? new[] { l } : Published(l["ChildNode"]));

        /// <summary>The names the app shows with a book, looked up from its ids.</summary>
        static (string Category, string Grade, string Semester) Names(Request r, JsonObject book) =>
            (NameOf(r, "categories", book["CategoryId"]), NameOf(r, "grades", book["GradeId"]), NameOf(r, "semesters", book["SemesterId"]));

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
                var names = Names(r, b);
                list.Add(new JsonObject
                {
                    ["Id"] = b["Id"].DeepClone(),
                    ["Name"] = b["Name"].DeepClone(),
                    ["CategoryId"] = b["CategoryId"].DeepClone(),
                    ["CategoryName"] = names.Category,
                    ["GradeId"] = b["GradeId"].DeepClone(),
                    ["GradeName"] = names.Grade,
                    ["SemesterName"] = names.Semester,
                    ["KPointCount"] = Points(b).Count(),
                    ["LearningCount"] = LessonApi.Learned(r, Points(b)),
                    ["Free"] = b["Free"].DeepClone(),
                });
            }
            return Reply.Ok(list);
        }

        static Reply GetBookDetail(Request r)
        {
            JsonObject book = Book(r, r.Int("BookId"));
            if (book == null) return Reply.Fail("课本不存在");
            var names = Names(r, book);
            var json = (JsonObject)book.DeepClone();
            json["CategoryName"] = names.Category;
            json["GradeName"] = names.Grade;
            json["grade"] = names.Grade;
            json["SemesterName"] = names.Semester;
            json["Semester"] = names.Semester;
            json["KPointCount"] = Points(book).Count();
            return Reply.Ok(json);
        }

        /// <summary>The library filter: an empty id list matches every grade, category or semester.</summary>
        static Reply GetBookList(Request r)
        {
            List<int> grades = r.Ids("GradeIds"), categories = r.Ids("CategoryIds"), semesters = r.Ids("SemesterIds");
            var rows = Books(r).Where(b => (grades.Count == 0 || grades.Contains((int)b["GradeId"]))
                && (categories.Count == 0 || categories.Contains((int)b["CategoryId"]))
                && (semesters.Count == 0 || semesters.Contains((int)b["SemesterId"]))).ToList();
            return Reply.Ok(r.Page(rows.Select(b =>
            {
                var names = Names(r, b);
                return new JsonObject
                {
                    ["id"] = b["Id"].DeepClone(),
                    ["Name"] = b["Name"].DeepClone(),
                    ["CategoryName"] = names.Category,
                    ["GradeName"] = names.Grade,
                    ["BookNodesCount"] = Points(b).Count(),
                    ["Price"] = b["Price"].DeepClone(),
                };
            }).ToList()));
        }

        /// <summary>Every published knowledge point as a search row.</summary>
        static IEnumerable<JsonObject> PointRows(Request r) =>
            Books(r).SelectMany(b =>
            {
                var names = Names(r, b);
                return Points(b).Select(p => new JsonObject
                {
                    ["Id"] = p["Id"].DeepClone(),
                    ["Name"] = p["Name"].DeepClone(),
                    ["BookId"] = b["Id"].DeepClone(),
                    ["CategoryName"] = names.Category,
                    ["GradeName"] = names.Grade,
                    ["SemesterName"] = names.Semester,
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
            return Reply.Ok(r.Page(PointRows(r).Where(p => ((string)p["Name"]).Contains(key)).ToList()));
        }

        static Reply GetAdPic(Request r)
        {
            var ads = List(r, "ads").Where(a => (int)a["Type"] == r.Int("Type")).Select(a => (JsonObject)a.DeepClone()).ToList();
            return Reply.Ok(r.Page(ads));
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
