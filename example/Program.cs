// The host program's part: extracts the days given on the command line and sends them to the
// Dravelor web service.
//   dotnet run --project example -- DAY RANGE [MOVE_TO]      (days as yyyy-MM-dd)
using System;
using System.Collections.Generic;
using System.Globalization;
using Dravelor;
using Dravelor.Transport;

if (args.Length < 2)
{
    Console.Error.WriteLine("usage: Example DAY RANGE [MOVE_TO]   (days as yyyy-MM-dd)");
    return 2;
}
var controler = new DravelorControler();
Console.WriteLine($"Database reached: {controler.AccessDB}; site reached: {controler.AccessSites}");
if (!controler.AccessDB || !controler.AccessSites)
    return 1;

DateTime day = DateTime.ParseExact(args[0], "yyyy-MM-dd", CultureInfo.InvariantCulture);
decimal range = decimal.Parse(args[1], CultureInfo.InvariantCulture);
ICollection<DataExtraction> rows = null;
List<MainTransport> days = null;
controler.ExtractData(day, range, ref rows, ref days);
Console.WriteLine($"{rows.Count} rows extracted in {days.Count} days");
if (rows.Count == 0)
{
    Console.WriteLine("Nothing to post.");
    return 0;
}
if (args.Length > 2)
    controler.TranslateDate(day, DateTime.ParseExact(args[2], "yyyy-MM-dd", CultureInfo.InvariantCulture), ref days);

List<MainTransport> toCreate = null;
controler.CheckServices(days, ref toCreate);
Console.WriteLine($"Services to create: {toCreate[0].services.Count}");
Console.WriteLine("Creation: " + controler.PostDravelor(controler.JsonSerialize(toCreate, true)));
Console.WriteLine("Days: " + controler.PostDravelor(controler.JsonSerialize(days, false)));
return 0;
