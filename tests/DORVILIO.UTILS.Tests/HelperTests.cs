/*
 * Tests assorted extension helpers against fixed inputs. People builds the small table that the
 * DataTable tests turn into JSON text, Person entities and a JArray. Other tests turn JSON text
 * and objects into JTokens, copy members between types whose names differ only in case, and append
 * mapped items to lists. LineListener catches the Trace lines written when a WatchExecMilliseconds
 * is disposed.
 */
using DORVILIO.UTILS.AggregateHelper;
using DORVILIO.UTILS.Algorithms;
using DORVILIO.UTILS.Cryptography;
using DORVILIO.UTILS.Debugs;
using DORVILIO.UTILS.ObjectHelper;
using DORVILIO.UTILS.Puppeteer.Content;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Xunit;

namespace DORVILIO.UTILS.Tests
{
    public class Person
    {
        public string Name { get; set; }
        public int Age { get; set; }
        public string Note { get; set; }
    }

    public class PersonRow
    {
        public string name { get; set; }
        public int age { get; set; }
    }

    public class HelperTests
    {
        /// <summary>
        /// The columns are added first, so a call with no rows still gives a table with Name and
        /// Age but no rows.
        /// </summary>
        private static DataTable People(params (string, int)[] rows)
        {
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Age", typeof(int));
            foreach (var row in rows)
            {
                table.Rows.Add(row.Item1, row.Item2);
            }
            return table;
        }

        [Fact]
        public void DataTableConvertsToJsonAndEntities()
        {
            var table = People(("ann", 30), ("bob", 40));

            // Each row becomes an object keyed by column name, in column order, with Age written
            // as a number.
            Assert.Equal("[{\"Name\":\"ann\",\"Age\":30},{\"Name\":\"bob\",\"Age\":40}]", table.ToJson());
            Assert.Equal(new[] { "ann", "bob" }, table.ToEntity<Person>().Select(x => x.Name));
            Assert.Equal(40, (int)table.ToJarray()[1]["Age"]);
        }

        [Fact]
        public void EmptyTableGivesEmptyArrayAndList()
        {
            var table = People();

            // An empty table gives the empty array text, an empty list and an empty JArray, not
            // null.
            Assert.Equal("[]", table.ToJson());
            Assert.Empty(table.ToEntity<Person>());
            Assert.Empty(table.ToJarray());
        }

        [Fact]
        public void JsonTextAndObjectsConvertToJTokens()
        {
            Assert.Equal(2, "[1,2]".ToJarray().Count);
            Assert.Equal("ann", (string)"{\"Name\":\"ann\"}".ToJObject()["Name"]);
            Assert.Equal(30, (int)new Person { Name = "ann", Age = 30 }.ToJObject()["Age"]);
            Assert.Equal("bob", (string)new List<Person> { new Person { Name = "bob" } }.ToJarray()[0]["Name"]);
            // Blank, null and empty text each give null instead of throwing.
            Assert.Null(" ".ToJarray());
            Assert.Null(((string)null).ToJObject());
            Assert.Null("".ToJObject());
        }

        [Fact]
        public void FastAssignAndFastConvertCopyByNameIgnoringCase()
        {
            var row = new PersonRow { name = "ann", age = 30 };

            // The PersonRow names differ from Person's only in case, so name and age are copied to
            // Name and Age. The callback then gets the target and the source and sets Note to
            // "from ann".
            var assigned = new Person().FastAssign(row, (person, source) => person.Note = "from " + source.name);
            // Copying back gives age 30, and the callback then raises it to 31.
            var converted = assigned.FastConvert(new PersonRow(), (target, source) => target.age += 1);

            Assert.Equal(("ann", 30, "from ann"), (assigned.Name, assigned.Age, assigned.Note));
            Assert.Equal(("ann", 31), (converted.name, converted.age));
        }

        [Fact]
        public void ConcatWithAppendsMappedMatchingItems()
        {
            var numbers = new[] { 1, 2, 3, 4 };

            // The type of each lambda's first parameter picks the overload. With Person, each even
            // number gives one Person of that age (2 and 4). With List<Person>, only 4 passes, and
            // the callback adds four people aged 0 to 3.
            var one = new List<Person>().ConcatWith(numbers, x => x % 2 == 0, (Person person, int n) => person.Age = n);
            var many = new List<Person>().ConcatWith(numbers, x => x > 3, (List<Person> list, int n) =>
                list.AddRange(Enumerable.Range(0, n).Select(i => new Person { Age = i })));

            Assert.Equal(new[] { 2, 4 }, one.Select(x => x.Age));
            Assert.Equal(new[] { 0, 1, 2, 3 }, many.Select(x => x.Age));
        }

        [Fact]
        public void SmallHelpersWork()
        {
            var digits = RandomHelper.GetRandomNumbers(50).ToList();
            var deepest = new InvalidOperationException("deepest");
            var wrapped = new Exception("outer", new ArgumentException("middle", deepest));

            Assert.Equal(50, digits.Count);
            Assert.All(digits, x => Assert.InRange(x, 0, 9));
            Assert.Equal("qZk+NkcGgWq6PiVxeFDCbJzQ2J0=", BfSHA1.Encrypt("abc"));
            // GetInnnerException goes down through both InnerException levels to the deepest
            // exception.
            Assert.Same(deepest, wrapped.GetInnnerException());
        }

        /// <summary>
        /// Keeps only WriteLine messages, and Write is overridden to discard text.
        /// </summary>
        private class LineListener : TraceListener
        {
            public List<string> Lines { get; } = new List<string>();

            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
                Lines.Add(message);
            }
        }

        [Fact]
        public void WatchTracesMillisecondsOnDispose()
        {
            var listener = new LineListener();
            // Trace.Listeners is shared by the whole process, so the listener is removed in
            // finally even if the timed block throws.
            Trace.Listeners.Add(listener);
            try
            {
                // Disposing at the end of the using block traces the elapsed time, and the 20 ms
                // sleep gives it some length.
                using (new WatchExecMilliseconds())
                {
                    System.Threading.Thread.Sleep(20);
                }
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }

            Assert.Contains(listener.Lines, x => System.Text.RegularExpressions.Regex.IsMatch(x, @"执行共耗时：\d+毫秒"));
        }

        [Fact]
        public void EchartOptionSerializesToOptionKeys()
        {
            var option = new AEchartOption
            {
                xAxis = new List<WdEchartXAxis> { new WdEchartXAxis { type = "category", data = new List<string> { "Mon" } } },
                yAxis = new List<WdEchartYAxis> { new WdEchartYAxis { type = "value" } },
                series = new List<WdEchartSeries> { new WdEchartSeries { name = "sales", type = "bar", data = new List<double> { 5 } } }
            };

            var json = option.ToJson();

            // Member names are kept as written, and the double 5 is written as 5.0.
            Assert.Contains("\"xAxis\":[{\"type\":\"category\",\"data\":[\"Mon\"]", json);
            Assert.Contains("\"series\":[{\"name\":\"sales\",\"type\":\"bar\",\"data\":[5.0]", json);
        }
    }
}
