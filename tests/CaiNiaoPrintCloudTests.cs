using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace CaiNiaoPrintEx.Tests
{
	// Runs the cases of a class in the order of their names: CaiNiaoPrintCloud keeps one static socket.
	public class ByMethodName : ITestCaseOrderer
	{
		/// <summary>
		/// Ordinal order puts Print1_ before Print2_ and so on, since the names differ first at
		/// that digit.
		/// </summary>
		public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
		{
			return testCases.OrderBy(testCase => testCase.TestMethod.Method.Name, StringComparer.Ordinal);
		}
	}

	// The stand-in of the print component's websocket service (stubs/PrintComponent), started on demand.
	public class PrintComponentProcess : IDisposable
	{
		private Process _process;

		public void Start()
		{
			// Only the first call launches the process; later cases reuse it.
			if (_process != null)
			{
				return;
			}
			string path = typeof(PrintComponentProcess).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == "PrintComponent").Value;
			_process = Process.Start(new ProcessStartInfo("dotnet", "\"" + path + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
			_process.StandardOutput.ReadLine();
		}

		/// <summary>
		/// Runs once after all cases, and only kills the process if some case started it.
		/// </summary>
		public void Dispose()
		{
			if (_process != null)
			{
				_process.Kill();
				_process.WaitForExit();
			}
		}
	}

	[TestCaseOrderer("CaiNiaoPrintEx.Tests.ByMethodName", "CaiNiaoPrintEx.Tests")]
	public class CaiNiaoPrintCloudTests : IClassFixture<PrintComponentProcess>
	{
		private readonly PrintComponentProcess _printComponent;
		private readonly CaiNiaoPrintCloud _cloud = new CaiNiaoPrintCloud();
		/// <summary>
		/// The callback can come from another thread; the blocking collection hands each answer to
		/// Answer in arrival order.
		/// </summary>
		private readonly BlockingCollection<Tuple<bool, string, List<string>>> _answers = new BlockingCollection<Tuple<bool, string, List<string>>>();

		public CaiNiaoPrintCloudTests(PrintComponentProcess printComponent)
		{
			_printComponent = printComponent;
			_cloud.printSuccessCallback = (status, message, previewAddress) => _answers.Add(Tuple.Create(status, message, previewAddress));
		}

		private Tuple<bool, string, List<string>> Answer()
		{
			Tuple<bool, string, List<string>> answer;
			// A false TryTake after 20000 ms fails the case with this message.
			Assert.True(_answers.TryTake(out answer, 20000), "no answer from the print component");
			return answer;
		}

		/// <summary>
		/// Gives one document per content, with IDs doc0, doc1 and so on; with no contents the
		/// documents list is empty.
		/// </summary>
		private static PrintDomain Task(bool preview, params string[] contents)
		{
			return new PrintDomain
			{
				cmd = "print",
				requestID = "request-1",
				version = "1.0",
				task = new TaskDomain
				{
					taskID = "task-1",
					preview = preview,
					documents = contents.Select((content, i) => new DocumentDomain { documentID = "doc" + i, contents = new List<string> { content } }).ToList()
				}
			};
		}

		[Fact]
		public void Print1_WithNothingListeningReportsNoConnection()
		{
			// Print reports the send failure, and the callback separately reports false, the
			// connect-failure message and a null list.
			Assert.Equal("发送数据失败!请检查打印组件是否正常", _cloud.Print(Task(false, "x"), new Dictionary<string, string>()));
			Assert.Equal(Tuple.Create(false, "无法连接到打印组件，请确定是否启动了打印组件", (List<string>)null), Answer());
		}

		[Fact]
		public void Print2_PreviewGivesAnAddressForEachDocument()
		{
			_printComponent.Start();
			var dicParam = new Dictionary<string, string>
			{
				{ "$first", "{\"data\":{\"waybillCode\":\"WB1\"}}" },
				{ "$second", "{\"data\":{\"waybillCode\":\"WB2\"}}" }
			};

			Assert.Equal("", _cloud.Print(Task(true, "$first", "$second"), dicParam));

			var answer = Answer();
			Assert.True(answer.Item1);
			// Each preview file holds the document's contents array with the key replaced, e.g.
			// ["$first"] becomes [{"data":{"waybillCode":"WB1"}}]; the files are deleted
			// afterwards.
			Assert.Equal(new[] { "[" + dicParam["$first"] + "]", "[" + dicParam["$second"] + "]" }, answer.Item3.Select(File.ReadAllText));
			answer.Item3.ForEach(File.Delete);
		}

		[Fact]
		public void Print3_TaskWithNoDocumentsFails()
		{
			_printComponent.Start();
			Assert.Equal("", _cloud.Print(Task(false), new Dictionary<string, string>()));
			Assert.Equal(Tuple.Create(false, "打印失败", (List<string>)null), Answer());
			_cloud.Close();
		}

		[Fact]
		public void Print4_UnobservedTaskExceptionLeavesTheProcessRunning()
		{
			_printComponent.Start();
			_cloud.Open();
			bool observed = false;
			// This handler sees Observed as true only if a handler that ran before it has already
			// marked the exception observed.
			EventHandler<UnobservedTaskExceptionEventArgs> after = (sender, e) => observed = e.Observed;
			TaskScheduler.UnobservedTaskException += after;
			FaultAndForget();
			// Collecting and waiting for finalizers makes the unreachable faulted task raise
			// UnobservedTaskException now, while the handler is attached.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			TaskScheduler.UnobservedTaskException -= after;
			_cloud.Close();
			Assert.True(observed);
		}

		/// <summary>
		/// Keeping this out of the test method leaves no local there holding the task, so the
		/// collector can reclaim it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void FaultAndForget()
		{
			new TaskCompletionSource<int>().SetException(new InvalidOperationException());
		}
	}
}
