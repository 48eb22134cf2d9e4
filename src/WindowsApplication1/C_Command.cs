/*
 * Pairs a command string with the Japanese name shown for it; EditForm lists the names, and Form2
 * writes the command string.
 */
namespace WindowsApplication1
{
    /// <summary>
    /// コマンドパレットの1項目（コマンドとその日本語名）
    /// </summary>
    public class C_Command
    {
        public string strCommand;
        public string strJapanese;

        public C_Command(string command, string japanese)
        {
            strCommand = command;
            strJapanese = japanese;
        }
    }
}
