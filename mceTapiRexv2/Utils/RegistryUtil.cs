/*
 * Static helpers that walk a backslash-separated registry path from a hive one subkey at a time,
 * closing each intermediate key once its child is open. WriteToRegistry creates missing subkeys
 * and sets a value. The two ReadFromRegistry overloads return the stored value, or the given
 * default when the path or value is missing or any step throws.
 */
using System;
using Microsoft.Win32;

namespace mceTapiRexv2.Utils
{
    public class RegistryUtil
    {
      private RegistryUtil() {}

      public static void WriteToRegistry(RegistryKey RegHive, string RegPath, 
                                         string KeyName, object KeyValue)
      {
        // "A\B\C" splits into three segments, so rkArray holds the hive plus three keys.
        string[] FoldersList = RegPath.Split('\\');

        RegistryKey[] rkArray = new RegistryKey[FoldersList.Length + 1];
        rkArray[0] = RegHive;

        for(int i = 0; i < FoldersList.Length; i++)
        {
          // Subkeys are opened writable so that SetValue on the last key is allowed.
          rkArray[i + 1] = rkArray[i].OpenSubKey(FoldersList[i], true);
          if (rkArray[i + 1] == null)
          {
            rkArray[i + 1] = rkArray[i].CreateSubKey(FoldersList[i]);
          }
          // Each segment's key is closed once the next one is open; the hive stays open.
          if (i > 0) rkArray[i].Close();
        }

      try
      {
        rkArray[FoldersList.Length].SetValue(KeyName, KeyValue);
      }
      catch(NullReferenceException)
      {
        // Both failure kinds are rethrown as a plain Exception carrying only a short message.
        throw new Exception("Null Reference");
      }
      catch(System.UnauthorizedAccessException)
      {
        throw new Exception("Unauthorized Access");
      }
      finally
      {
        // Only the final key is closed here; the intermediate keys were closed in the loop and the
        // hive is left open.
        rkArray[FoldersList.Length].Close();
      }
    }

        public static string ReadFromRegistry(RegistryKey RegHive,string RegPath,
                                              string KeyName, string DefaultValue)
        {
          try
          {
            string[] FoldersList;
            string ReturnValue = "";

            FoldersList = RegPath.Split('\\');

            RegistryKey[] rkArray = new RegistryKey[FoldersList.Length + 1];
            rkArray[0] = RegHive;

            for(int i = 0; i < FoldersList.Length; i++)
            {
              // Opened read-only. A missing segment makes the next access throw a
              // NullReferenceException, which the catch turns into DefaultValue.
              rkArray[i + 1] = rkArray[i].OpenSubKey(FoldersList[i]);
              if (i > 0) rkArray[i].Close();
              if (i == FoldersList.Length - 1)
              {
                // ToString makes any value type readable, so a DWORD 5 is returned as "5".
                ReturnValue = rkArray[i + 1].GetValue(KeyName, DefaultValue).ToString();
                rkArray[i + 1].Close();
              }
            }

            return ReturnValue;
          }

        catch
        {
          return DefaultValue;
        }
      }

        public static int ReadFromRegistry(RegistryKey RegHive, string RegPath,
                                            string KeyName, int DefaultValue)
        {
            try
            {
                string[] FoldersList;
                int ReturnValue = 0;

                FoldersList = RegPath.Split('\\');

                RegistryKey[] rkArray = new RegistryKey[FoldersList.Length + 1];
                rkArray[0] = RegHive;

                for (int i = 0; i < FoldersList.Length; i++)
                {
                    rkArray[i + 1] = rkArray[i].OpenSubKey(FoldersList[i]);
                    if (i > 0) rkArray[i].Close();
                    if (i == FoldersList.Length - 1)
                    {
                        // The cast throws for a value that is not a DWORD, such as a string, and
                        // the catch then returns DefaultValue.
                        ReturnValue = (int)rkArray[i + 1].GetValue(KeyName, DefaultValue);
                        rkArray[i + 1].Close();
                    }
                }

                return ReturnValue;
            }

            
            catch
            {
                return DefaultValue;
            }
        }       
    }
}
