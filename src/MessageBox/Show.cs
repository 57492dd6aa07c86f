/*
 * Registers startup JavaScript on an ASP.NET page: either an alert showing an encoded message, or
 * a script supplied by the caller. Both methods share static fields and a counter that gives each
 * registration its own key. The synchronized attribute on a static method locks on the type, so
 * concurrent requests never get the same key.
 */
using System.Runtime.CompilerServices;

namespace MessageBox
{

    public class Show
    {
        private static string scriptHead;
        private static string scriptBODY;
        private static string scriptEND;
        private static string scriptKEY;
        private static int scriptKEYValue;

        static Show()
        {
            scriptHead = "\n<script language='javascript'>\n";
            scriptEND = "\n</script>";
            scriptBODY = "";
            scriptKEY = "";
            scriptKEYValue = 0;
        }

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void MsgBox(System.Web.UI.Page self, string msg)
        {
            // The page ignores a second registration with the same type and key, so each call
            // needs a new number.
            scriptKEYValue++;//key+1
            scriptKEY = scriptKEYValue.ToString();
            // Encoding escapes quotes, so the message cannot end the single-quoted alert argument
            // early.
            scriptBODY = scriptHead + "alert('" + System.Web.HttpUtility.JavaScriptStringEncode(msg) + "')" + scriptEND;
            self.ClientScript.RegisterStartupScript(self.GetType(), scriptKEY, scriptBODY);
        }//MsgBox End

        [MethodImpl(MethodImplOptions.Synchronized)]
        public static void JavaScript(System.Web.UI.Page self, string Jscript)
        {
            scriptKEYValue++;
            scriptKEY = scriptKEYValue.ToString();
            // Jscript is inserted unchanged, so the caller must pass complete, valid statements.
            scriptBODY = scriptHead + Jscript + scriptEND;
            self.ClientScript.RegisterStartupScript(self.GetType(), scriptKEY, scriptBODY);
        }
    }
}
