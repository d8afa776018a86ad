// QA endpoints of the stand-in server: a knowledge point's question (subject) by its id, and the
// answers the app reports. The questions are in data.qa.json under "subjects", one entry a subject
// id: the list of rows the app gets as "data". The first row carries the id the answer is
// reported under and the page's prefab "path"; a select question is one row (its options inside),
// a fill-in one row (the blanks "___" in "content", their answers in "answer"), a connect question
// one row a piece (type 1 a chip, 2 a slot, 3 the picture with the question, 4 the background).
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace StandIn.Server
{
    /// <summary>
    /// What Book/AnswerSubjects was told, in order.
    /// </summary>
    public sealed class QaState
    {
        /// <summary>
        /// (phone, subject id, whether the answer was right).
        /// </summary>
        public readonly List<(string Phone, string Id, bool IsCorrect)> Answers = new List<(string, string, bool)>();
    }

    public static class QaApi
    {
        public static void Register(ApiServer s)
        {
            s.Route("Book/GetBookNodeSubjects", GetSubjects);
            s.Route("Book/AnswerSubjects", r => AccountApi.WithUser(r, u =>
            {
                r.Server.GetState<QaState>("qa").Answers.Add(((string)u["Phone"], r.Str("Id"), r.Bool("IsCorrect")));
                return Reply.Ok();
            }));
        }

        static Reply GetSubjects(Request r)
        {
            JsonNode rows = r.Server.Data["subjects"]?[r.Str("Id") ?? ""];
            return rows == null ? Reply.Fail("题目不存在") : Reply.Ok(rows.DeepClone());
        }
    }
}
