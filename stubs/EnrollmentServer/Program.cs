// Stand-in for the enrolment server (the customer's sign-in service, which can't be had here).
// Every GET answers a short page and sets the provisioning cookies that the app reads after each
// navigation. Settings come from the command line, e.g. --OTPLength 8 --PINControl true.
using System.Security.Cryptography;

var builder = WebApplication.CreateBuilder(args);
if (builder.Configuration["urls"] == null)
{
    // The app opens every enrolment address over https.
    builder.WebHost.UseUrls("https://localhost:5001");
}
var app = builder.Build();
var settings = app.Configuration;

// The browser's icon request would otherwise enrol again with another secret.
app.MapGet("/favicon.ico", () => Results.NotFound());
app.MapGet("/{**path}", (HttpContext context) =>
{
    const string base32Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ234567";
    string secretKey = new string(RandomNumberGenerator.GetBytes(32).Select(b => base32Alphabet[b % 32]).ToArray());
    Console.WriteLine($"Enrolment from {context.Request.Path}: SecretKey {secretKey}");

    var cookies = new Dictionary<string, string>
    {
        ["TimeInterval"] = settings["TimeInterval"] ?? "30",
        ["ServerTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(),
        ["SecretKey"] = secretKey,
        ["OTPLength"] = settings["OTPLength"] ?? "6",
        ["PINControl"] = settings["PINControl"] ?? "false",
        ["pinlength"] = settings["pinlength"] ?? "4",
        ["timeout"] = settings["timeout"] ?? "120",
        ["failedwipe"] = settings["failedwipe"] ?? "10",
    };
    foreach (var cookie in cookies)
    {
        context.Response.Cookies.Append(cookie.Key, cookie.Value, new CookieOptions { Path = "/" });
    }
    return Results.Content("<html><body><p>Enrolment complete.</p></body></html>", "text/html");
});

app.Run();
