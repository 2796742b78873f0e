// Stand-in for the game's backend server. It listens on 127.0.0.1 and answers the client's
// RequestQueue: each request is an S.Request in MessagePack, POSTed to /<request name>; each answer
// is an S.DataCollection in MessagePack. A player's profile is the default state of every module.
// The commands that come with a request are logged, not replayed; the platform-id links live only
// as long as the process.
// Usage: BackendServer [port] [--maintenance]   (port 8400 by default, as in the client's Config)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using DraviBex.SharedLogic;
using MessagePack;
using S;

public static class Program
{
    private static readonly Dictionary<string, Guid> _FacebookIds = new Dictionary<string, Guid>();

    public static void Main(string[] args)
    {
        var port = args.Length > 0 && args[0] != "--maintenance" ? int.Parse(args[0]) : 8400;
        // In maintenance every request is answered with the Maintenance code.
        var maintenance = Array.IndexOf(args, "--maintenance") >= 0;

        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("Backend stand-in listening on 127.0.0.1:" + port);

        while (true)
        {
            var context = listener.GetContext();
            var body = new MemoryStream();
            context.Request.InputStream.CopyTo(body);
            var name = context.Request.Url.AbsolutePath.Trim('/');
            var request = MessagePackSerializer.Deserialize<Request>(body.ToArray());

            var response = new Response { ResponseCode = ResponseCode.Ok, ServerTime = DateTime.UtcNow.Ticks };
            byte[] data = null;
            if (maintenance)
            {
                response.ResponseCode = ResponseCode.Maintenance;
            }
            else
            {
                data = Answer(name, new Guid(request.PlayerId), request, response);
            }

            var answer = MessagePackSerializer.Serialize(new DataCollection { Response = response, Data = data });
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }
    }

    private static byte[] Answer(string name, Guid playerId, Request request, Response response)
    {
        foreach (var command in request.Commands)
        {
            var container = MessagePackSerializer.Deserialize<CommandContainer>(command);
            Console.WriteLine(playerId + ": command " + container.CommandId);
        }

        switch (name)
        {
            case "InitRequest":
                Console.WriteLine(playerId + ": profile sent");
                return MessagePackSerializer.Serialize(DefaultState.CreateDefaultState(new Definitions(), playerId));
            case "SetFacebookId":
                return MessagePackSerializer.Serialize(SetFacebookId(playerId, request.SetFacebookIdRequest));
            case "GetProfileByFacebookId":
                var found = _FacebookIds.ContainsKey(request.GetProfileByFacebookIdRequest.FacebookId);
                return MessagePackSerializer.Serialize(new GetProfileByFacebookIdResponse
                {
                    ResultCode = found ? GetProfileByFacebookIdCode.Ok : GetProfileByFacebookIdCode.NotFound
                });
            case "Commands":
                return null;
            default:
                response.ResponseCode = ResponseCode.Error;
                response.Message = "Unknown request " + name;
                return null;
        }
    }

    /// <summary>
    /// A platform id already linked to another player is moved only when forced; otherwise the
    /// answer names that player, so the client can switch to it.
    /// </summary>
    private static SetFacebookIdResponse SetFacebookId(Guid playerId, SetFacebookIdRequest request)
    {
        Guid linked;
        if (_FacebookIds.TryGetValue(request.FacebookId, out linked) && linked != playerId && !request.Forced)
        {
            return new SetFacebookIdResponse { Success = false, NewPlayerId = linked.ToByteArray() };
        }

        _FacebookIds[request.FacebookId] = playerId;
        Console.WriteLine(playerId + ": linked to " + request.FacebookId);
        return new SetFacebookIdResponse { Success = true };
    }
}
