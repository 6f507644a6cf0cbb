// Stand-in for the device hardware (receipt/label printer, scanner, USB-serial, Bgate hub): the console entry.
//   dotnet run --project stubs/Printer [--port N]
// Listens on 127.0.0.1:N (default 9100) TCP and answers discovery on UDP 48781 and 3337. Prints every frame it
// receives; each line typed on standard input goes out as scanner data on id 40 (with a trailing CR, as a scanner sends),
// except two:
//   !attached 10,1,120   the hub's attached device ids (here the scanner, 40, unplugged), sent to hosts that enabled PnP
//   !status 10000C0F     a 4-byte ASB status in hex (here paper empty), sent to hosts that enabled ASB on the printer (id 10)
using PrinterStandIn;

int port = 9100;
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port) && port >= 0 && port <= 65535) { i++; continue; }
    Console.Error.WriteLine("usage: dotnet run --project stubs/Printer [--port N]");
    return 2;
}

using var device = new DeviceStandIn(port) { Log = Console.Out };
device.Start();
Console.WriteLine($"device stand-in: TCP 127.0.0.1:{device.Port}; UDP discovery {device.FindPort} (FIND), {device.WifiFindPort} (Wi-Fi); " +
                  $"attached ids {string.Join(",", device.AttachedDevices)}. Type a line to send it as scanner data (id 40). Ctrl+C stops.");

var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null)
    {
        if (line.Length == 0) continue;
        try
        {
            if (line.StartsWith("!attached "))
                Console.WriteLine($"attached ids sent to {device.SetAttachedDevices(line.Substring(10).Split(',').Select(byte.Parse).ToArray())} connection(s)");
            else if (line.StartsWith("!status "))
                Console.WriteLine($"status sent to {device.SendStatus(Convert.FromHexString(line.Substring(8).Replace(" ", "")))} connection(s)");
            else
                Console.WriteLine($"scanner data sent to {device.SendScannerData(line + "\r")} connection(s)");
        }
        catch (Exception e) { Console.WriteLine(e.Message); }
    }
}) { IsBackground = true }.Start();
stop.Wait();
return 0;
