// Stand-in for the print component's websocket service, which drives the printers and can't be had here.
// It listens on ws://127.0.0.1:13528 until it is stopped. For each "print" command it writes the task and its
// documents to standard output and answers success; with preview, each document's contents go into a file
// whose path is sent back as its preview image. A command with no task or no documents is answered "failed".
using System;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

var listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:13528/");
listener.Start();
Console.WriteLine("print component stand-in listening on ws://127.0.0.1:13528");
while (true)
{
  var context = await listener.GetContextAsync();
  if (!context.Request.IsWebSocketRequest)
  {
    context.Response.StatusCode = 400;
    context.Response.Close();
    continue;
  }
  var socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
  _ = Task.Run(() => Serve(socket));
}

static async Task Serve(WebSocket socket)
{
  var buffer = new byte[64 * 1024];
  var message = new MemoryStream();
  while (socket.State == WebSocketState.Open)
  {
    var received = await socket.ReceiveAsync(buffer, CancellationToken.None);
    if (received.MessageType == WebSocketMessageType.Close)
    {
      await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
      return;
    }
    message.Write(buffer, 0, received.Count);
    if (!received.EndOfMessage)
    {
      continue;
    }
    var request = JsonNode.Parse(message.ToArray()) as JsonObject;
    message.SetLength(0);
    if ((string)request?["cmd"] != "print")
    {
      continue;
    }
    var answer = Answer(request);
    await socket.SendAsync(Encoding.UTF8.GetBytes(answer.ToJsonString()), WebSocketMessageType.Text, true, CancellationToken.None);
  }
}

static JsonObject Answer(JsonObject request)
{
  var task = request["task"] as JsonObject;
  var documents = task?["documents"] as JsonArray;
  var answer = new JsonObject
  {
    ["cmd"] = "print",
    ["requestID"] = request["requestID"]?.DeepClone(),
    ["taskID"] = task?["taskID"]?.DeepClone(),
  };
  if (documents == null || documents.Count == 0)
  {
    answer["status"] = "failed";
    return answer;
  }
  Console.WriteLine("task {0}", task["taskID"]);
  var previewImage = new JsonArray();
  foreach (var document in documents)
  {
    var contents = document?["contents"]?.ToJsonString() ?? "null";
    Console.WriteLine("  document {0}: {1}", document?["documentID"], contents);
    if (task["preview"]?.GetValue<bool>() == true)
    {
      var path = Path.Combine(Path.GetTempPath(), "cainiao-preview-" + Guid.NewGuid().ToString("N") + ".json");
      File.WriteAllText(path, contents);
      previewImage.Add(path);
    }
  }
  answer["status"] = "success";
  answer["previewImage"] = previewImage;
  return answer;
}
