// Stand-in for the game's config and cloud-save server: serves GameConfig.txt and loc<lang>.txt from a folder (GET
// <any path>/GameConfig.txt, as GameConfig asks for serverUrl + "/GameConfig.txt") and answers the cloud-save actions
// ServerWWW posts (form field Action) from the accounts it keeps in memory, in the reply forms ServerWWW parses.
// The user is the posted Mail, decrypted with CloudSave_Utils' AES key; a request without SID or Mail is not logged in.
// Usage: dotnet run --project stubs/GameServer -- PORT FOLDER   (listens on 127.0.0.1; PORT 0 takes a free port)
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;

public class GameServer
{
	// key and IV of CloudSave_Utils.AES_encrypt
	const string aesKey = "WarplanesCloudSaveKey0123456789!";
	const string aesIV = "CloudSaveInitVec";

	public class Gift
	{
		public int id;
		public string from, item, message;
	}

	public class Account
	{
		public string mail, sessionId, playerName = "";
		public bool newsletter;
		// gifts (sku items added to the account) not yet taken by the game
		public List<Gift> gifts = new List<Gift>();
	}

	public readonly string folder;
	public readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
	public int port;
	HttpListener listener;
	int lastGiftId;

	public string url { get { return "http://127.0.0.1:" + port; } }

	static int Main(string[] args)
	{
		if (args.Length != 2)
		{
			Console.Error.WriteLine("usage: GameServer PORT FOLDER");
			return 2;
		}
		GameServer server = new GameServer(args[1]);
		server.Start(int.Parse(args[0]));
		Console.WriteLine("GameServer: " + server.url + "/ serving " + Path.GetFullPath(args[1]));
		Thread.Sleep(Timeout.Infinite);
		return 0;
	}

	public GameServer(string folder) { this.folder = folder; }

	public void Start(int port)
	{
		if (port == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		this.port = port;
		listener = new HttpListener();
		listener.Prefixes.Add(url + "/");
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	public void Stop() { listener.Close(); }

	void Serve()
	{
		while (true)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			try { Answer(context); }
			catch (Exception e)
			{
				Console.Error.WriteLine("GameServer: " + e.Message);
				context.Response.Abort();
			}
		}
	}

	void Answer(HttpListenerContext context)
	{
		HttpListenerRequest request = context.Request;
		string reply;
		int status = 200;
		if (request.HttpMethod == "POST")
		{
			using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
				reply = Act(HttpUtility.ParseQueryString(reader.ReadToEnd()));
		}
		else
		{
			// names match whatever their case (the game asks for locEN.txt where the config lists locen.txt)
			string name = Path.GetFileName(request.Url.AbsolutePath);
			bool served = name.Equals("GameConfig.txt", StringComparison.OrdinalIgnoreCase) || (name.Length == 9 && name.StartsWith("loc", StringComparison.OrdinalIgnoreCase) && name.EndsWith(".txt"));
			status = 404;
			reply = "Not Found";
			foreach (string path in Directory.GetFiles(folder))
			{
				if (served && string.Equals(Path.GetFileName(path), name, StringComparison.OrdinalIgnoreCase))
				{
					status = 200;
					reply = File.ReadAllText(path);
				}
			}
		}
		Console.WriteLine("GameServer: " + request.HttpMethod + " " + request.Url.AbsolutePath + " -> " + status);
		byte[] data = Encoding.UTF8.GetBytes(reply);
		context.Response.StatusCode = status;
		context.Response.ContentType = "text/plain; charset=utf-8";
		context.Response.ContentLength64 = data.Length;
		context.Response.OutputStream.Write(data, 0, data.Length);
		context.Response.Close();
	}

	string Act(NameValueCollection form)
	{
		string mail = Decrypt(form["Mail"]);
		if (string.IsNullOrEmpty(form["SID"]) || string.IsNullOrEmpty(mail))
			return "<RESULT>NotLoggedIn</RESULT>";
		Account account;
		if (!accounts.TryGetValue(mail, out account))
		{
			account = new Account { mail = mail };
			accounts[mail] = account;
		}
		account.sessionId = form["SID"];

		switch (form["Action"])
		{
		case "Multi_ChangePlayerName":
			string name = form["PlayerName"] ?? "";
			foreach (Account other in accounts.Values)
				if (other != account && string.Equals(other.playerName, name, StringComparison.OrdinalIgnoreCase))
					return "<CHANGENAME_TAKEN>";
			account.playerName = name;
			return "<CHANGENAME_OK>";
		case "SetNewsletter":
			account.newsletter = form["Newsletter"] == "1";
			return "<RESULT>OK</RESULT>";
		case "AddPlayerGift":
			Account receiver;
			if (form["ReceiverAccount"] == null || !accounts.TryGetValue(form["ReceiverAccount"], out receiver))
				return "<RESULT>NoSuchAccount</RESULT>";
			receiver.gifts.Add(new Gift { id = ++lastGiftId, from = mail, item = form["Item"], message = form["Message"] });
			return "<OK><GIFTID>" + lastGiftId + "</GIFTID>";
		case "DonePlayerGift":
			List<Gift> done = new List<Gift>();
			foreach (string id in (form["GiftId"] ?? "").Split(','))
			{
				Gift gift = account.gifts.Find(g => g.id.ToString() == id.Trim());
				if (gift == null)
					return "<RESULT>NoSuchGift</RESULT>";
				done.Add(gift);
			}
			foreach (Gift gift in done)
				account.gifts.Remove(gift);
			return "<OK>";
		case "ResetAddSkuItems":
			account.gifts.Clear();
			return "<RESULT>OK</RESULT>";
		}
		return "<RESULT>UnknownAction</RESULT>";
	}

	static string Decrypt(string text)
	{
		if (string.IsNullOrEmpty(text))
			return "";
		try
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = Encoding.UTF8.GetBytes(aesKey);
				aes.IV = Encoding.UTF8.GetBytes(aesIV);
				byte[] data = Convert.FromBase64String(text);
				return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
			}
		}
		catch (Exception)
		{
			return "";
		}
	}
}
