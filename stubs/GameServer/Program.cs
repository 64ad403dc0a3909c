// Plain stand-in for the game's server: answers API's POST /api/<name> calls on 127.0.0.1:4444
// from what it was sent and the little it holds in memory.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

var json = new JsonSerializerOptions();
var versions = new Dictionary<string, int> { ["ru"] = 1 };
var categories = new[] { new { name = "Free" }, new { name = "ölkə" } };
var words = new Dictionary<string, object[]>
{
    ["ru"] = new object[]
    {
        new { Text = "АВСТРИЯ", First = "А", Category = "ölkə" },
        new { Text = "ЯПОНИЯ", First = "Я", Category = "ölkə" },
        new { Text = "ЯБЛОКО", First = "Я", Category = "Free" },
    }
};
// Each game's player ids, in their order; ids count from 1.
var games = new List<List<string>>();

var app = WebApplication.Create(args);
app.MapPost("/api/{name}", async (string name, HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    string lang = form["lang"];
    int.TryParse(form["remoteGameId"], out var id);
    var players = id >= 1 && id <= games.Count ? games[id - 1] : null;
    switch (name)
    {
        case "GetCategoriesVersion":
        case "GetWordsVersion":
            return Results.Text(versions.GetValueOrDefault(lang).ToString());
        case "GetCategories":
            return Results.Json(new { categories }, json);
        case "GetWords":
            return Results.Json(new { words = words.GetValueOrDefault(lang, new object[0]) }, json);
        case "CreateGame":
            games.Add(new List<string> { form["userId"] });
            return Results.Json(new { remoteGameId = games.Count }, json);
        case "CheckGameEvents" when players != null:
            return Results.Json(new { orders = players.Select((playerId, order) => new { playerId, order }) }, json);
        case "MovePlayer" when players != null:
            var order = players.IndexOf(form["playerId"]);
            return Results.Json(new { success = order >= 0, message = order >= 0 ? "" : "not in this game", nextOrder = (order + 1) % players.Count }, json);
        case "Transition":
            return Results.Ok();
        default:
            return Results.NotFound();
    }
});
app.Run("http://127.0.0.1:4444");
