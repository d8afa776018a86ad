// Lesson endpoints of the stand-in server: a knowledge point's lesson by its id (data.lessons.json,
// "lessons": one entry a knowledge-point id; a subject's lessons may sit in their own file under the
// same key, e.g. data.lessons.physics.json), the reading time of a knowledge point, the page-view
// records (埋点) and the online time of the logged-in user.
// A lesson entry is {"ComplexLevel", "SubjectName", "WebGltfUrl"?, "Free"?, "U3DJson": {...}}; its
// U3DJson is written as an object and sent as the JSON string the app parses. An entry
// {"code": N, "message": "..."} answers with that code; a lesson with "Free": false answers that it
// must be bought (no purchase can complete here); an id without an entry has no content.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    /// <summary>
    /// What the lesson endpoints were told, in order.
    /// </summary>
    public sealed class LessonState
    {
        /// <summary>
        /// Book/StartReadBook and EndReadBook: (phone, "start" or "end", knowledge-point id).
        /// </summary>
        public readonly List<(string Phone, string Kind, int KnowledgeId)> Reading = new List<(string, string, int)>();
        public readonly List<ViewRecord> Records = new List<ViewRecord>();
        /// <summary>
        /// User/StartOnline and EndOnline: (phone, "start" or "end").
        /// </summary>
        public readonly List<(string Phone, string Kind)> Online = new List<(string, string)>();
        /// <summary>
        /// The knowledge-point ids BookNode/GetJsonData was asked for.
        /// </summary>
        public readonly List<int> LessonRequests = new List<int>();
    }

    /// <summary>
    /// One page-view record: started by ViewRecord/StartRecord, ended by EndRecord.
    /// </summary>
    public sealed class ViewRecord
    {
        public int Id;
        public string Phone;
        public int PageType;
        public string Name;
        public int RelevanceId;
        public bool Ended;
    }

    public static class LessonApi
    {
        public static void Register(ApiServer s)
        {
            s.Route("BookNode/GetJsonData", GetJsonData);
            s.Route("Book/StartReadBook", r => Reading(r, "start"));
            s.Route("Book/EndReadBook", r => Reading(r, "end"));
            s.Route("ViewRecord/StartRecord", StartRecord);
            s.Route("ViewRecord/EndRecord", EndRecord);
            s.Route("User/StartOnline", r => Online(r, "start"));
            s.Route("User/EndOnline", r => Online(r, "end"));
        }

        static LessonState State(Request r) => r.Server.GetState<LessonState>("lesson");

        static string Phone(JsonObject user) => (string)user["Phone"];

        static Reply GetJsonData(Request r)
        {
            int id = r.Int("Id");
            State(r).LessonRequests.Add(id);
            JsonObject lesson = r.Server.Data["lessons"]?[id.ToString()] as JsonObject;
            if (lesson == null)
            {
                return Reply.Fail("该知识点暂无内容");
            }
            if (lesson["code"] != null && (int)lesson["code"] != 0)
            {
                return Reply.Fail((string)lesson["message"] ?? "", (int)lesson["code"]);
            }
            if (lesson["Free"] != null && !(bool)lesson["Free"])
            {
                return Reply.Fail("您想查看的知识点需要购买才能查看", 2);
            }
            JsonNode u3d = lesson["U3DJson"];
            return Reply.Ok(new JsonObject
            {
                ["Id"] = id,
                ["ComplexLevel"] = (string)lesson["ComplexLevel"] ?? "",
                ["SubjectName"] = (string)lesson["SubjectName"] ?? "",
                ["WebGltfUrl"] = (string)lesson["WebGltfUrl"] ?? "",
                ["U3DJson"] = u3d is JsonValue ? (string)u3d : u3d?.ToJsonString() ?? "",
            });
        }

        static Reply Reading(Request r, string kind) => AccountApi.WithUser(r, u =>
        {
            State(r).Reading.Add((Phone(u), kind, r.Int("Id")));
            return Reply.Ok();
        });

        /// <summary>How many of the points the token's user has started reading; 0 for a guest.</summary>
        internal static int Learned(Request r, IEnumerable<JsonObject> points)
        {
            JsonObject user = AccountApi.User(r);
            return user == null ? 0 : points.Count(p => State(r).Reading.Contains((Phone(user), "start", (int)p["Id"])));
        }

        static Reply StartRecord(Request r) => AccountApi.WithUser(r, u =>
        {
            List<ViewRecord> records = State(r).Records;
            var record = new ViewRecord
            {
                Id = records.Count + 1,
                Phone = Phone(u),
                PageType = r.Int("PageType"),
                Name = r.Str("Name"),
                RelevanceId = r.Int("RelevanceId"),
            };
            records.Add(record);
            return Reply.Ok(new JsonObject { ["Id"] = record.Id });
        });

        static Reply EndRecord(Request r) => AccountApi.WithUser(r, u =>
        {
            ViewRecord record = State(r).Records.FirstOrDefault(x => x.Id == r.Int("Id") && x.Phone == Phone(u));
            if (record == null)
            {
                return Reply.Fail("记录不存在");
            }
            record.Ended = true;
            return Reply.Ok();
        });

        static Reply Online(Request r, string kind) => AccountApi.WithUser(r, u =>
        {
            State(r).Online.Add((Phone(u), kind));
            return Reply.Ok();
        });
    }
}
