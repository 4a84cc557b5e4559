// STAND-IN for the change macros of the transmit report templates (the workbooks' own macros run
// in Excel, which is not here). Writing a sheet name into a cell named so runs:
//   CreateSheet  adds a data sheet of that name, laid out as the template's "Data" sheet
//   FindData     puts the number of samples of the data sheet's first waveform into its SampleCount
//   Calculate    measures each waveform column of the data sheet (peak-to-peak, in mV, from the
//                scaling in rows 2 to 8) into the cell named Result_<column>, and the time into
//                the cell named Calculated
//   Summary      adds a row of the sheet name and its results to the "Summary" sheet
// A waveform column holds its scaling in rows 2 (xincr) to 8 (xzero), row 4 the volts a count,
// row 5 the count offset, row 7 the volts at that offset, and below row 11 the samples as read
// from the scope: an IEEE 488.2 block header ('#', digit count, length), then one count a row.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.Office.Interop.Excel
{
    internal static class TemplateMacros
    {
        private const int FirstDataRow = 12;

        public static void Changed(Worksheet sheet, string name, string value)
        {
            Workbook book = sheet.Book;
            Worksheet data = book.TryFind(value);
            switch (name.ToUpperInvariant())
            {
                case "CREATESHEET":
                    if (data == null && value.Length > 0)
                        CreateSheet(book, value);
                    break;
                case "FINDDATA":
                    if (data != null)
                        Put(data, "SampleCount", Samples(data, FirstWaveform(data)).Count);
                    break;
                case "CALCULATE":
                    if (data != null)
                        Calculate(data);
                    break;
                case "SUMMARY":
                    if (data != null)
                        Summary(book, data);
                    break;
            }
        }

        private static void CreateSheet(Workbook book, string name)
        {
            Worksheet sheet = book.Add(name), layout = book.TryFind("Data");
            if (layout == null)
                return;
            foreach (KeyValuePair<long, string> c in layout.cells)
                sheet.cells[c.Key] = c.Value;
            foreach (KeyValuePair<string, string> n in layout.Names)
                sheet.Names[n.Key] = n.Value;
        }

        private static void Calculate(Worksheet data)
        {
            foreach (KeyValuePair<string, string> n in new List<KeyValuePair<string, string>>(data.Names))
            {
                if (!n.Key.StartsWith("Result_", StringComparison.OrdinalIgnoreCase))
                    continue;
                int row, col;
                Worksheet.ParseCell(n.Key.Substring(7) + "1", out row, out col);
                List<double> volts = Samples(data, col);
                if (volts.Count > 0)
                {
                    volts.Sort();
                    Put(data, n.Key, Math.Round((volts[volts.Count - 1] - volts[0]) * 1000.0, 1));
                }
            }
            Put(data, "Calculated", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture));
        }

        private static void Summary(Workbook book, Worksheet data)
        {
            Worksheet summary = book.TryFind("Summary");
            if (summary == null)
                return;
            int row = 2;
            while (summary.GetText(row, 1) != null)
                row++;
            summary.SetText(row, 1, data.Name);
            int col = 2;
            foreach (KeyValuePair<string, string> n in data.Names)
                if (n.Key.StartsWith("Result_", StringComparison.OrdinalIgnoreCase))
                {
                    Range r = data.Resolve(n.Key);
                    summary.SetText(row, col++, data.GetText(r.Row, r.Column));
                }
        }

        // The first column that holds a waveform's scaling (row 4, volts a count).
        private static int FirstWaveform(Worksheet data)
        {
            for (int col = 1; col <= 200; col++)
                if (Number(data, 4, col) != null)
                    return col;
            return 0;
        }

        private static List<double> Samples(Worksheet data, int col)
        {
            List<double> volts = new List<double>();
            double? ymult = Number(data, 4, col), yoff = Number(data, 5, col), yzero = Number(data, 7, col);
            if (col == 0 || ymult == null)
                return volts;
            // The samples follow the block header; without one, they start at the first number.
            int row = FirstDataRow, first = 0;
            for (; row < FirstDataRow + 200 && Number(data, row, col) != '#'; row++)
                if (first == 0 && Number(data, row, col) != null)
                    first = row;
            if (row < FirstDataRow + 200)
                row += 2 + (int)(Number(data, row + 1, col) ?? '0') - '0';
            else
                row = first;
            for (double? count; (count = Number(data, row, col)) != null; row++)
                volts.Add((count.Value - (yoff ?? 0)) * ymult.Value + (yzero ?? 0));
            return volts;
        }

        private static double? Number(Worksheet data, int row, int col)
        {
            double value;
            string text = data.GetValue(row, col);
            return text != null && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : (double?)null;
        }

        private static void Put(Worksheet data, string name, object value)
        {
            string address;
            int row, col;
            if (data.Names.TryGetValue(name, out address) && Worksheet.ParseCell(address, out row, out col))
                data.SetText(row, col, Convert.ToString(value, CultureInfo.InvariantCulture));
        }
    }
}
