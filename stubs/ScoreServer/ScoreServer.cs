// Stand-in for the game's high-score web server: the two pages the game asks for, with the scores
// kept in memory, a list per mode. It listens on 127.0.0.1:5080 unless --urls says otherwise.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

var scores = new Dictionary<string, List<(string name, int score, string time)>>();
var app = WebApplication.Create(args);

// Stores a score when its hash is the MD5 of name, score and the key the game signs with.
app.MapGet("/CrateStack/add{mode}.php", (string mode, string name, int score, string time, string hash) => {
	if (hash != Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(name + score + "YOUR_SECRET_KEY"))))
		return Results.StatusCode(403);
	lock (scores) {
		if (!scores.ContainsKey(mode))
			scores[mode] = new List<(string, int, string)>();
		scores[mode].Add((name, score, time));
	}
	return Results.Ok();
});

// One line a score, highest first, the columns six spaces apart.
app.MapGet("/CrateStack/display{mode}.php", (string mode) => {
	lock (scores)
		return string.Concat(scores.GetValueOrDefault(mode, new()).OrderByDescending(s => s.score).Select(s => $"{s.name}      {s.score}      {s.time}\n"));
});

app.Run(app.Configuration["urls"] ?? "http://127.0.0.1:5080");
