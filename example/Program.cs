// The host's part: creates one instance of each public class of the component, prints every event they raise,
// and runs lines "Class.method arg ..." read from standard input (see README).
using System.Reflection;
using System.Text.RegularExpressions;
using Windows.Foundation;
using Windows.UI.Xaml.Media.Imaging;

var assembly = typeof(WinRT.EltaTix.UwpWrapper.MPosDevicePrinterImplClass).Assembly;
var names = new[] { "CyroviaPrinterAPIs", "MPosDevicePrinterImplClass", "MPosDeviceLabelPrinterImpl", "MPosControllerScannerImpl", "IMPosControllerTTYUSBImplClass", "MposConfigImplClass" };
var instances = new Dictionary<string, object>();
foreach (var type in assembly.GetExportedTypes().Where(t => names.Contains(t.Name) && t.IsClass))
{
    var instance = Activator.CreateInstance(type);
    instances[type.Name] = instance;
    foreach (var evt in type.GetEvents())
    {
        // T is the second parameter of the handler's Invoke, so a TypedEventHandler<S, byte[]>
        // event gets Print<byte[]>. CreateDelegate then binds the returned Action's Invoke to the
        // event's own delegate type. That works only for handlers with two parameters whose sender
        // is a reference type.
        var handlerParameters = evt.EventHandlerType.GetMethod("Invoke").GetParameters();
        var printer = typeof(Events).GetMethod(nameof(Events.Print)).MakeGenericMethod(handlerParameters[1].ParameterType).Invoke(null, new object[] { type.Name + "." + evt.Name });
        evt.AddEventHandler(instance, Delegate.CreateDelegate(evt.EventHandlerType, printer, "Invoke"));
    }
}
Console.WriteLine("ready: " + string.Join(", ", instances.Keys));

string line;
while ((line = Console.ReadLine()) != null)
{
    // A quoted run becomes one word without its quotes, and a {...} group stays one word with its
    // braces and inner spaces; anything else splits at whitespace, so X.m "a b" {A=1, B=2} 7 gives
    // X.m, a b, {A=1, B=2} and 7.
    var words = Regex.Matches(line, "\"([^\"]*)\"|\\{[^}]*\\}|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
    if (words.Count == 0) continue;
    var target = words[0].Split('.');
    if (target.Length != 2 || !instances.TryGetValue(target[0], out var obj)) { Console.WriteLine("unknown class: " + words[0]); continue; }
    // Overloads are told apart only by argument count; among same-named methods with equal counts,
    // the first one reflection lists is used.
    var method = obj.GetType().GetMethods().FirstOrDefault(m => m.Name == target[1] && m.GetParameters().Length == words.Count - 1);
    if (method == null) { Console.WriteLine("unknown method: " + words[0] + " with " + (words.Count - 1) + " arguments"); continue; }
    try
    {
        var parameters = method.GetParameters();
        var values = parameters.Select((p, i) => Convert(words[i + 1], p.ParameterType)).ToArray();
        // Exceptions thrown by the called method arrive wrapped in TargetInvocationException,
        // which is why the catch prints the inner exception's message.
        var result = method.Invoke(obj, values);
        // Only IAsyncOperation<T> results are waited for, by polling Status every 10 ms.
        // GetResults is reached through reflection because T is known only at run time.
        if (result != null && result.GetType().GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IAsyncOperation<>)))
        {
            var info = (IAsyncInfo)result;
            while (info.Status == AsyncStatus.Started) Thread.Sleep(10);
            result = result.GetType().GetMethod("GetResults").Invoke(result, null);
        }
        Console.WriteLine("<- " + Show(result));
    }
    catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
}

static object Convert(string word, Type type)
{
    if (word == "null") return null;
    // Hex with optional spaces, so "0A FF" (quoted to stay one word) gives the two bytes 0x0A and
    // 0xFF.
    if (type == typeof(byte[])) return System.Convert.FromHexString(word.Replace(" ", ""));
    if (type == typeof(string)) return word;
    // For an object parameter, a word naming an existing file becomes a BitmapImage with the
    // file's absolute URI; other words fall through to the cases below.
    if (type == typeof(object) && File.Exists(word)) return new BitmapImage(new Uri(Path.GetFullPath(word)));
    // A class argument written {A=1, B=x} is built with its parameterless constructor, and each
    // named property is set to its value, converted by this same method. Pairs are split at every
    // comma, so a value cannot contain one.
    if (type.IsClass && word.StartsWith("{"))
    {
        var instance = Activator.CreateInstance(type);
        foreach (var pair in word.Trim('{', '}').Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            var kv = pair.Split('=', 2);
            var property = type.GetProperty(kv[0].Trim());
            property.SetValue(instance, Convert(kv[1].Trim(), property.PropertyType));
        }
        return instance;
    }
    // Everything else, such as numbers and bools, goes through ChangeType with the invariant
    // culture, so decimals use a point.
    return System.Convert.ChangeType(word, type, System.Globalization.CultureInfo.InvariantCulture);
}

// Strings are matched before IEnumerable so they are not listed character by character. Byte
// arrays and other collections print as [a, b], and classes in namespaces starting with WinRT
// print as {Prop=value, ...}, each value shown recursively.
static string Show(object value) => value switch
{
    null => "null",
    string s => s,
    System.Collections.IEnumerable list => "[" + string.Join(", ", list.Cast<object>().Select(Show)) + "]",
    _ => value.GetType().IsClass && value.GetType().Namespace?.StartsWith("WinRT") == true
        ? "{" + string.Join(", ", value.GetType().GetProperties().Select(p => p.Name + "=" + Show(p.GetValue(value)))) + "}"
        : value.ToString(),
};

static class Events
{
    /// <summary>
    /// Byte-array arguments print as hyphen-separated hex, such as 1B-40; any other argument uses
    /// ToString.
    /// </summary>
    public static Action<object, T> Print<T>(string name) => (sender, args) => Console.WriteLine("event " + name + ": " + (args is byte[] bytes ? BitConverter.ToString(bytes) : args));
}
