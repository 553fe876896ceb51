/*
 * Runs CloudRequest against a local CloudServer listener, checking sent data, parsed records,
 * server error messages and connection failures, plus the CloudTest screen's waiting icon. Each
 * test gets a fresh listener, and Dispose stops it and clears the signed-in player so no test
 * inherits another's login.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class CloudRequestTests : IDisposable
{
    const int Port = 5081;
    readonly TcpListener server = CloudServer.Start(Port);

    public CloudRequestTests()
    {
        // Pointing the default HttpClient proxy at the local port sends the requests to
        // CloudServer.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + Port);
    }

    public void Dispose()
    {
        server.Stop();
        GameState.PlayerId = 0;
        GameState.PasswordHash = null;
    }

    static CloudRequest GetPlayer(int playerId)
    {
        List<KeyValuePair<string, object>> data = new List<KeyValuePair<string, object>>();
        data.Add(new KeyValuePair<string, object>("Command", "GetPlayer"));
        data.Add(new KeyValuePair<string, object>("PlayerId", playerId));
        bool complete = false;
        CloudRequest request = new CloudRequest(data, done => complete = true);
        new GameObject("Screen").AddComponent<Vehicle>().StartCoroutine(request.Send());
        // Sleeps 10 ms and runs one frame per pass, since the coroutine advances only when a frame
        // runs; the loop ends once the completion callback has set the flag.
        while (!complete) {
            Thread.Sleep(10);
            MonoBehaviour.RunFrame();
        }
        return request;
    }

    [Fact]
    public void CloudTestShowsTheWaitingIconUntilItLogsThePlayer()
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        CloudTest screen = Example.OpenCloudTest();
        Assert.False(screen.waitingIcon.activeSelf);

        Console.SetOut(log);
        screen.SendRequest();
        Assert.True(screen.waitingIcon.activeSelf);
        Example.RunUntilAnswered(screen);
        // The console is restored before asserting, so a failed assertion does not leave output
        // captured.
        Console.SetOut(console);

        Assert.Contains("\tName: Burnout", log.ToString());
    }

    [Fact]
    public void GetPlayerSendsTheSignedInPlayerAndReadsTheRecord()
    {
        GameState.PlayerId = 1;
        GameState.PasswordHash = "5f933566e6a228758725650790720349";

        CloudRequest request = GetPlayer(2);

        Assert.True(request.HasData);
        Assert.False(request.HadError);
        Assert.Equal("Burnout", request.Response[0]["Name"]);
        // GetPlayer adds only Command and PlayerId, so this entry shows that CloudRequest adds the
        // signed-in player's hash itself.
        Assert.Contains(new KeyValuePair<string, object>("PasswordHash", GameState.PasswordHash), request.RequestData);
    }

    [Fact]
    public void AnErrorAnswerGivesTheServersMessage()
    {
        CloudRequest request = GetPlayer(9);

        Assert.True(request.HadError);
        Assert.Equal("No such player", request.Error);
    }

    [Fact]
    public void AnUnreachableServerGivesTheHttpFailure()
    {
        // Stopping the listener first makes the connection fail, so Error holds the HTTP failure
        // text rather than a server answer.
        server.Stop();

        CloudRequest request = GetPlayer(2);

        Assert.False(request.HasData);
        Assert.Contains("refused", request.Error);
    }
}
