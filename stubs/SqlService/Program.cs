// Stand-in for the factory's SOAP web service (Service.asmx), which can't be had.
// It answers the five calls of pelterio's web reference (SOAP 1.1, document/literal,
// http://tempuri.org/) on 127.0.0.1, runs the program's SQL on MariaDB after rewriting
// the few T-SQL forms the program uses, and writes packing labels to text files in place
// of the label printer. The key argument is not checked.
//   PELTERIO_PORT    port to listen on (8098)
//   PELTERIO_DB      MySqlConnector connection string
//   PELTERIO_LABELS  folder for the printed labels (labels)
using System.Data;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Serialization;
using MySqlConnector;

const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
const string Tns = "http://tempuri.org/";
string port = Environment.GetEnvironmentVariable("PELTERIO_PORT") ?? "8098";
string connectionString = Environment.GetEnvironmentVariable("PELTERIO_DB")
    ?? "Server=127.0.0.1;Port=3307;User ID=pelterio;Password=pelterio;Database=pelterio";
string labelFolder = Environment.GetEnvironmentVariable("PELTERIO_LABELS") ?? "labels";

HttpListener listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
listener.Start();
Console.WriteLine("SqlService listening on port " + port);
while (true)
{
    HttpListenerContext context = listener.GetContext();
    _ = Task.Run(() => Answer(context));
}

void Answer(HttpListenerContext context)
{
    MemoryStream body = new MemoryStream();
    XmlWriter writer = XmlWriter.Create(body, new XmlWriterSettings { Encoding = new UTF8Encoding(false) });
    writer.WriteStartElement("soap", "Envelope", SoapNs);
    writer.WriteStartElement("soap", "Body", SoapNs);
    try
    {
        XmlDocument request = new XmlDocument();
        request.Load(context.Request.InputStream);
        XmlElement call = request.GetElementsByTagName("Body", SoapNs)[0].ChildNodes.OfType<XmlElement>().First();
        string Arg(string name) => call[name, Tns]?.InnerText;
        string operation = call.LocalName;

        Action<XmlWriter> result;
        switch (operation)
        {
            case "GetDataSetFromDB":
                IXmlSerializable dataSet = Query(Arg("sql"), Arg("tableName"));
                result = w => dataSet.WriteXml(w);
                break;
            case "ExecuteUpdate":
                string count = Execute(Arg("sql")).ToString();
                result = w => w.WriteString(count);
                break;
            case "GetLocalIp":
                result = w => w.WriteString(context.Request.RemoteEndPoint.Address.ToString());
                break;
            case "GetWinceStartApp":
                byte[] file = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "startApp.exe"));
                result = w =>
                {
                    w.WriteStartElement("startApp", "");
                    w.WriteElementString("value", "", Convert.ToBase64String(file));
                    w.WriteElementString("size", "", file.Length.ToString());
                    w.WriteEndElement();
                };
                break;
            case "PrintPackingInfo":
                Directory.CreateDirectory(labelFolder);
                IEnumerable<string> lines = call["lines", Tns].ChildNodes.OfType<XmlElement>().Select(line => line.InnerText);
                File.WriteAllLines(Path.Combine(labelFolder, Arg("code") + ".txt"), lines);
                result = w => w.WriteString("true");
                break;
            default:
                throw new InvalidOperationException("unknown operation " + operation);
        }
        writer.WriteStartElement(operation + "Response", Tns);
        writer.WriteStartElement(operation + "Result", Tns);
        result(writer);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
    catch (Exception e)
    {
        Console.WriteLine(e.Message);
        context.Response.StatusCode = 500;
        writer.WriteStartElement("soap", "Fault", SoapNs);
        writer.WriteElementString("faultcode", "", "soap:Server");
        writer.WriteElementString("faultstring", "", e.Message);
        writer.WriteEndElement();
    }
    writer.WriteEndElement();
    writer.WriteEndElement();
    writer.Flush();
    context.Response.ContentType = "text/xml; charset=utf-8";
    context.Response.ContentLength64 = body.Length;
    context.Response.OutputStream.Write(body.ToArray());
    context.Response.Close();
}

MySqlConnection Open()
{
    MySqlConnection connection = new MySqlConnection(connectionString);
    connection.Open();
    // quoted numbers and '' behave as SQL Server treats them
    new MySqlCommand("set sql_mode = ''", connection).ExecuteNonQuery();
    return connection;
}

DataSet Query(string sql, string tableName)
{
    DataSet dataSet = new DataSet();
    using (MySqlConnection connection = Open())
    {
        new MySqlDataAdapter(new MySqlCommand(Rewrite(sql), connection)).Fill(dataSet, tableName);
    }
    if (!dataSet.Tables.Contains(tableName))
    {
        dataSet.Tables.Add(tableName);
    }
    return dataSet;
}

int Execute(string sql)
{
    using (MySqlConnection connection = Open())
    {
        return new MySqlCommand(Rewrite(sql), connection).ExecuteNonQuery();
    }
}

// The T-SQL forms the program uses, in MariaDB's words.
static string Rewrite(string sql)
{
    const RegexOptions Options = RegexOptions.IgnoreCase;
    sql = Regex.Replace(sql, @"convert\s*\(\s*varchar\s*\(\s*100\s*\)\s*,\s*getdate\s*\(\s*\)\s*,\s*23\s*\)", "curdate()", Options);
    sql = Regex.Replace(sql, @"\bgetdate\s*\(\s*\)", "now()", Options);
    sql = Regex.Replace(sql, @"\bdateadd\s*\(\s*day\s*,\s*(-?\d+)\s*,\s*([\w.]+(?:\(\))?)\s*\)", "date_add($2, interval $1 day)", Options);
    sql = Regex.Replace(sql, @"\bisnull\s*\(", "ifnull(", Options);
    // select top N ... becomes select ... limit N, at the end of the statement or of its parentheses
    Match top;
    while ((top = Regex.Match(sql, @"\bselect\s+top\s+(\d+)\s+", Options)).Success)
    {
        int start = top.Index + top.Length;
        int end = sql.Length;
        int depth = 0;
        bool inText = false;
        for (int i = start; i < sql.Length; i++)
        {
            if ('\'' == sql[i])
            {
                inText = !inText;
            }
            else if (!inText && '(' == sql[i])
            {
                depth++;
            }
            else if (!inText && ')' == sql[i] && --depth < 0)
            {
                end = i;
                break;
            }
        }
        sql = sql.Substring(0, top.Index) + "select " + sql.Substring(start, end - start) + " limit " + top.Groups[1].Value + sql.Substring(end);
    }
    return sql;
}
