/*
 * Holds three fixed tables of comma-separated rows and hands them out by name. Each row is a
 * string literal split on commas when the static fields are initialised, so every row becomes a
 * six-element string array in which unused columns are empty strings. GetData wraps the three
 * lists in a dictionary keyed "groupb", "groupc" and "groupd". Nothing here parses the fields, so
 * turning the text into numbers, and handling the blanks, falls to whoever reads the arrays.
 */
namespace CALDAFEN.PRIVETIX.Engine.Helpers.GroupRules
{
    /// <summary>
    /// Has no instance members. The lists are static and built once, because static field
    /// initialisers run before the first use of any of these fields.
    /// </summary>
    internal class GroupCSV   
    {
        /// <summary>
        /// Builds a fresh dictionary on every call, but its values are the same static List
        /// instances each time. Adding, removing or editing rows or array elements through the
        /// result therefore changes what every later caller gets. The key set is exactly these
        /// three lowercase names under the default case-sensitive comparer, so "GroupB" is not
        /// found.
        /// </summary>
        public static Dictionary<string, List<string[]>> GetData()
        {
            // The collection initialiser calls Add for each pair, so a repeated key here would
            // throw ArgumentException on the first call rather than fail at compile time.
            return new Dictionary<string, List<string[]>>
            {
                {"groupb", groupb },
                {"groupc", groupc },
                {"groupd", groupd }
                
            };
        }

        /// <summary>
        /// Has sixty-two rows: column one falls from -143 to -1000 while column two counts 1 to 62.
        /// Columns three to five are filled only in the first five rows and column six only in the
        /// first two; where column four is present it equals column two. Split keeps empty entries,
        /// so "-305,6,,,," yields {"-305","6","","","",""} and every array has length six. Readers
        /// must check for "" before parsing, since int.Parse("") throws FormatException. Column
        /// five mixes whole numbers with dot-separated decimals such as 1.063, so it cannot be read
        /// as an integer throughout.
        /// </summary>
        static  List<string[]> groupb = new List<string[]>
        {
            "-143,1,252,1,1000,800".Split(','),
            "-185,2,253,2,100,100".Split(','),
            "-213,3,454,3,1.063,".Split(','),
            "-245,4,605,4,0.007,".Split(','),
            "-282,5,899,5,1,".Split(','),
            "-305,6,,,,".Split(','),
            "-329,7,,,,".Split(','),
            "-350,8,,,,".Split(','),
            "-361,9,,,,".Split(','),
            "-396,10,,,,".Split(','),
            "-414,11,,,,".Split(','),
            "-423,12,,,,".Split(','),
            "-444,13,,,,".Split(','),
            "-450,14,,,,".Split(','),
            "-473,15,,,,".Split(','),
            "-492,16,,,,".Split(','),
            "-500,17,,,,".Split(','),
            "-516,18,,,,".Split(','),
            "-545,19,,,,".Split(','),
            "-550,20,,,,".Split(','),
            "-560,21,,,,".Split(','),
            "-576,22,,,,".Split(','),
            "-588,23,,,,".Split(','),
            "-598,24,,,,".Split(','),
            "-623,25,,,,".Split(','),
            "-632,26,,,,".Split(','),
            "-633,27,,,,".Split(','),
            "-665,28,,,,".Split(','),
            "-670,29,,,,".Split(','),
            "-687,30,,,,".Split(','),
            "-695,31,,,,".Split(','),
            "-702,32,,,,".Split(','),
            "-725,33,,,,".Split(','),
            "-730,34,,,,".Split(','),
            "-740,35,,,,".Split(','),
            "-753,36,,,,".Split(','),
            "-763,37,,,,".Split(','),
            "-771,38,,,,".Split(','),
            "-780,39,,,,".Split(','),
            "-790,40,,,,".Split(','),
            "-801,41,,,,".Split(','),
            "-810,42,,,,".Split(','),
            "-821,43,,,,".Split(','),
            "-827,44,,,,".Split(','),
            "-834,45,,,,".Split(','),
            "-840,46,,,,".Split(','),
            "-850,47,,,,".Split(','),
            "-860,48,,,,".Split(','),
            "-870,49,,,,".Split(','),
            "-880,50,,,,".Split(','),
            "-890,51,,,,".Split(','),
            "-900,52,,,,".Split(','),
            "-911,53,,,,".Split(','),
            "-922,54,,,,".Split(','),
            "-937,55,,,,".Split(','),
            "-945,56,,,,".Split(','),
            "-950,57,,,,".Split(','),
            "-960,58,,,,".Split(','),
            "-970,59,,,,".Split(','),
            "-980,60,,,,".Split(','),
            "-988,61,,,,".Split(','),
            "-1000,62,,,,".Split(',')
        }; 

        /// <summary>
        /// Uses the same column-one values and row count as groupb, but column two runs 2 to 63,
        /// one higher than in the row at the same index of groupb. Column four is shifted by one in
        /// the same way. The only other difference is column five of the fifth row, 0 here against
        /// 1 in groupb; the values above it in columns five and six match.
        /// </summary>
        static  List<string[]> groupc = new List<string[]>
        {
            "-143,2,252,2,1000,800".Split(','),
            "-185,3,253,3,100,100".Split(','),
            "-213,4,454,4,1.063,".Split(','),
            "-245,5,605,5,0.007,".Split(','),
            "-282,6,899,6,0,".Split(','),
            "-305,7,,,,".Split(','),
            "-329,8,,,,".Split(','),
            "-350,9,,,,".Split(','),
            "-361,10,,,,".Split(','),
            "-396,11,,,,".Split(','),
            "-414,12,,,,".Split(','),
            "-423,13,,,,".Split(','),
            "-444,14,,,,".Split(','),
            "-450,15,,,,".Split(','),
            "-473,16,,,,".Split(','),
            "-492,17,,,,".Split(','),
            "-500,18,,,,".Split(','),
            "-516,19,,,,".Split(','),
            "-545,20,,,,".Split(','),
            "-550,21,,,,".Split(','),
            "-560,22,,,,".Split(','),
            "-576,23,,,,".Split(','),
            "-588,24,,,,".Split(','),
            "-598,25,,,,".Split(','),
            "-623,26,,,,".Split(','),
            "-632,27,,,,".Split(','),
            "-633,28,,,,".Split(','),
            "-665,29,,,,".Split(','),
            "-670,30,,,,".Split(','),
            "-687,31,,,,".Split(','),
            "-695,32,,,,".Split(','),
            "-702,33,,,,".Split(','),
            "-725,34,,,,".Split(','),
            "-730,35,,,,".Split(','),
            "-740,36,,,,".Split(','),
            "-753,37,,,,".Split(','),
            "-763,38,,,,".Split(','),
            "-771,39,,,,".Split(','),
            "-780,40,,,,".Split(','),
            "-790,41,,,,".Split(','),
            "-801,42,,,,".Split(','),
            "-810,43,,,,".Split(','),
            "-821,44,,,,".Split(','),
            "-827,45,,,,".Split(','),
            "-834,46,,,,".Split(','),
            "-840,47,,,,".Split(','),
            "-850,48,,,,".Split(','),
            "-860,49,,,,".Split(','),
            "-870,50,,,,".Split(','),
            "-880,51,,,,".Split(','),
            "-890,52,,,,".Split(','),
            "-900,53,,,,".Split(','),
            "-911,54,,,,".Split(','),
            "-922,55,,,,".Split(','),
            "-937,56,,,,".Split(','),
            "-945,57,,,,".Split(','),
            "-950,58,,,,".Split(','),
            "-960,59,,,,".Split(','),
            "-970,60,,,,".Split(','),
            "-980,61,,,,".Split(','),
            "-988,62,,,,".Split(','),
            "-1000,63,,,,".Split(',')
        };

        /// <summary>
        /// Column one again falls to -1000, but in smaller steps from -111, and column two is out
        /// of order. The first fifteen rows fill columns three and four and skip 13, 16 and 18 in
        /// column two; those three values appear in rows 16 to 18 before the sequence resumes at
        /// 23. From the ninth row on, column four no longer equals column two (13 against 14 in the
        /// "-174" row), so the two columns cannot be used interchangeably here as they can in
        /// groupb and groupc. Column six holds 800 then 50, and column five has 1.356 and 0.05
        /// where the other tables have 1.063 and 0.007.
        /// </summary>
        static  List<string[]> groupd = new List<string[]>
        {
            "-111,5,107,5,1000,800".Split(','),
            "-122,6,149,6,100,50".Split(','),
            "-130,7,192,7,1.356,".Split(','),
            "-141,8,257,8,0.05,".Split(','),
            "-150,9,285,9,1,".Split(','),
            "-155,10,328,10,,".Split(','),
            "-161,11,373,11,,".Split(','),
            "-172,12,393,12,,".Split(','),
            "-174,14,455,13,,".Split(','),
            "-187,15,483,14,,".Split(','),
            "-192,17,548,15,,".Split(','),
            "-201,19,591,16,,".Split(','),
            "-213,20,613,17,,".Split(','),
            "-215,21,725,20,,".Split(','),
            "-222,22,899,24,,".Split(','),
            "-224,13,,,,".Split(','),
            "-233,16,,,,".Split(','),
            "-239,18,,,,".Split(','),
            "-243,23,,,,".Split(','),
            "-257,24,,,,".Split(','),
            "-260,25,,,,".Split(','),
            "-263,26,,,,".Split(','),
            "-272,27,,,,".Split(','),
            "-275,28,,,,".Split(','),
            "-282,29,,,,".Split(','),
            "-285,30,,,,".Split(','),
            "-292,31,,,,".Split(','),
            "-297,32,,,,".Split(','),
            "-300,33,,,,".Split(','),
            "-304,34,,,,".Split(','),
            "-313,35,,,,".Split(','),
            "-315,36,,,,".Split(','),
            "-319,37,,,,".Split(','),
            "-324,38,,,,".Split(','),
            "-328,39,,,,".Split(','),
            "-334,40,,,,".Split(','),
            "-340,41,,,,".Split(','),
            "-343,42,,,,".Split(','),
            "-350,43,,,,".Split(','),
            "-353,44,,,,".Split(','),
            "-354,45,,,,".Split(','),
            "-361,46,,,,".Split(','),
            "-363,47,,,,".Split(','),
            "-370,48,,,,".Split(','),
            "-373,49,,,,".Split(','),
            "-378,50,,,,".Split(','),
            "-383,51,,,,".Split(','),
            "-386,52,,,,".Split(','),
            "-389,53,,,,".Split(','),
            "-394,54,,,,".Split(','),
            "-398,55,,,,".Split(','),
            "-403,56,,,,".Split(','),
            "-406,57,,,,".Split(','),
            "-409,58,,,,".Split(','),
            "-412,59,,,,".Split(','),
            "-416,60,,,,".Split(','),
            "-419,61,,,,".Split(','),
            "-422,62,,,,".Split(','),
            "-424,63,,,,".Split(','),
            "-430,65,,,,".Split(','),
            "-438,67,,,,".Split(','),
            "-448,70,,,,".Split(','),
            "-459,71,,,,".Split(','),
            "-465,75,,,,".Split(','),
            "-473,77,,,,".Split(','),
            "-480,82,,,,".Split(','),
            "-490,84,,,,".Split(','),
            "-500,86,,,,".Split(','),
            "-511,91,,,,".Split(','),
            "-522,93,,,,".Split(','),
            "-528,96,,,,".Split(','),
            "-535,99,,,,".Split(','),
            "-545,102,,,,".Split(','),
            "-550,105,,,,".Split(','),
            "-560,108,,,,".Split(','),
            "-570,111,,,,".Split(','),
            "-580,113,,,,".Split(','),
            "-588,117,,,,".Split(','),
            "-598,120,,,,".Split(','),
            "-608,125,,,,".Split(','),
            "-619,130,,,,".Split(','),
            "-626,134,,,,".Split(','),
            "-632,138,,,,".Split(','),
            "-640,141,,,,".Split(','),
            "-650,145,,,,".Split(','),
            "-660,147,,,,".Split(','),
            "-668,152,,,,".Split(','),
            "-687,156,,,,".Split(','),
            "-700,162,,,,".Split(','),
            "-710,172,,,,".Split(','),
            "-725,183,,,,".Split(','),
            "-740,188,,,,".Split(','),
            "-750,193,,,,".Split(','),
            "-763,199,,,,".Split(','),
            "-771,205,,,,".Split(','),
            "-785,209,,,,".Split(','),
            "-802,220,,,,".Split(','),
            "-820,232,,,,".Split(','),
            "-834,245,,,,".Split(','),
            "-845,249,,,,".Split(','),
            "-860,259,,,,".Split(','),
            "-875,266,,,,".Split(','),
            "-900,283,,,,".Split(','),
            "-922,303,,,,".Split(','),
            "-937,308,,,,".Split(','),
            "-951,319,,,,".Split(','),
            "-1000,355,,,,".Split(',')
        };
    }
}
