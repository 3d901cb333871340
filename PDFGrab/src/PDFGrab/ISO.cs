using System.Runtime.InteropServices;


namespace PDFGrab
{
   /// <summary>
   /// Обертка DLL-функций: Работа с ISO-файлами
   /// </summary>
   public static class ISO
   {
      /// <summary>
      /// Создание ISO-файла
      /// </summary>
      /// <param name="lpcsFileName">Иия файла(почему-то требует полный путь)</param>
      /// <returns></returns>
      [DllImport("BVINITI2.dll")]
      public extern static nint BISO_Create([MarshalAs(UnmanagedType.LPStr)] string lpcsFileName);
      /// <summary>
      /// Закрытие ISO-файла
      /// </summary>
      /// <param name="isoObj"></param>
      [DllImport("BVINITI2.dll")]
      public extern static void BISO_Close(nint isoObj);
      /// <summary>
      /// Обнуление массива полей ISO-файла
      /// </summary>
      /// <param name="isoObj"></param>
      [DllImport("BVINITI2.dll")]
      public extern static void BISO_RemoveFieldArray(nint isoObj);
      /// <summary>
      /// Добавление нового поля в ISO-файл
      /// </summary>
      /// <param name="isoObj"></param>
      /// <param name="fldName"></param>
      /// <param name="fldText"></param>
      [DllImport("BVINITI2.dll")]
      public extern static void BISO_AddField(nint isoObj,
         [MarshalAs(UnmanagedType.LPStr)] string fldName, [MarshalAs(UnmanagedType.LPStr)] string fldText);
      /// <summary>
      /// Получение ISO-файла
      /// </summary>
      /// <param name="isoObj"></param>
      /// <param name="strOut"></param>
      [DllImport("BVINITI2.dll")]
      public extern static int BISO_GetIsoBuffer(nint isoObj, [MarshalAs(UnmanagedType.BStr)] out string strOut);
      /// <summary>
      /// Получение кода ошибки
      /// </summary>
      /// <param name="isoObj"></param>
      /// <returns></returns>
      [DllImport("BVINITI2.dll")]
      public extern static int BISO_GetErrorCode(nint isoObj);
      /// <summary>
      /// Получение текста ошибки
      /// </summary>
      /// <param name="isoObj"></param>
      /// <param name="strOut"></param>
      /// <returns></returns>
      [DllImport("BVINITI2.dll")]
      public extern static int BISO_GetErrorText(nint isoObj, [MarshalAs(UnmanagedType.BStr)] out string strOut);
   }
}
