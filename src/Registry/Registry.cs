/*
 * Wraps the Windows CE registry functions in coredll.dll so a program can read and write values
 * under a chosen root. RootKey stores the root handle. Every public method then opens the named
 * subkey relative to that root through OpenSubKey, makes one or more native calls, closes the
 * handle through Close, and turns a nonzero native result into an exception. Reads query a value's
 * type and size before fetching its bytes, then decode them by type. Writes encode strings as
 * UTF-16 with NUL terminators, and the name listings enumerate by index until no items remain and
 * return the names sorted.
 */
using System;

namespace Registry
{
	#region Enums
		public class Registry: System.MarshalByRefObject, System.IDisposable 
	{
		/// <summary>
		/// Passed to RegCreateKeyEx. CreateSubKey always uses NonVolatile, so the keys it creates
		/// persist instead of vanishing at restart.
		/// </summary>
		[Flags]
		enum RegOptions
		{ 
			NonVolatile = 0x0000, 
			Volatile    = 0x0001 
		}

		/// <summary>
		/// Standard Win32 predefined root handle values for RootKey; b4p passes rtLocalMachine.
		/// </summary>
		public const uint rtClassesRoot = 0x80000000;
		public const uint rtCurrentUser = 0x80000001;
		public const uint rtLocalMachine = 0x80000002;
		public const uint rtUsers = 0x80000003;

		/// <summary>
		/// The values equal the native type codes that RegQueryValueEx writes into lpType. GetValue
		/// decodes data by them, and GetValueKind returns their names as text.
		/// </summary>
		enum RegistryValueKind
		{
			Unknown = 0,
			REG_SZ = 1,
			REG_EXPAND_SZ = 2,
			REG_BINARY = 3,
			REG_DWORD = 4,
			REG_MULTI_SZ = 7
		}

		/// <summary>
		/// RegCreateKeyEx fills this in to say whether the key was new; CreateSubKey does not read
		/// it.
		/// </summary>
		enum KeyDisposition
		{
			CreatedNewKey = 0x00000001,
			OpenedExistingKey = 0x00000002  
		}
		#endregion

		#region Win32 API		
		/// <summary>
		/// Every import returns a Win32 result code, with 0 meaning success. SetLastError lets the
		/// write methods and GetValueKind fetch the error through Marshal.GetLastWin32Error.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "RegOpenKeyEx", SetLastError=true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)] 
		private extern static int RegOpenKeyEx (  uint  hKey,
			string lpSubKey,
			int  ulOptions, 
			int samDesired,
			ref uint phkResult);

		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "RegCreateKeyEx", SetLastError=true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)] 
		private extern static int RegCreateKeyEx( uint  hkey, 
			string subkey, 
			int	Reserved, //ZERO
			string dummy,
			RegOptions options,
			int samDesired,
			IntPtr security_attributes,
			ref uint result,
			ref KeyDisposition disposition );

		/// <summary>
		/// In both listing calls, 0 and null for the class, type and data ask for the name only.
		/// The length argument is the buffer capacity on the way in and the number of characters
		/// written on the way out.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "RegEnumKeyEx", SetLastError=true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)] 
		private extern static int RegEnumKeyEx(uint hKey,    
			int index, 
			char[] keyName,
			ref int keyLen, 
			int reserved, //ZERO
			byte[] className, 
			int classLen, //ZERO 
			int fileTime); //ZERO

		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "RegEnumValue", SetLastError=true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)] 
		private extern static int RegEnumValue(uint hKey,    
			int index, 
			char[] valueName,
			ref int valueLen, 
			int reserved, //ZERO
			int type,  //ZERO
			byte[] data, 
			int dataLen); //ZERO

		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "RegQueryInfoKey", SetLastError=true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)] 
		private extern static int RegQueryInfoKey(uint hKey,
			char[] lpClass, 
			ref int lpcbClass, 
			int reservedZero, 
			out int cSubkey, 
			out int iMaxSubkeyLen,
			out int lpcbMaxSubkeyClassLen,
			out int cValueNames,
			out int iMaxValueNameLen,
			out int iMaxValueLen,
			int securityDescriptorZero,
			int lastWriteTimeZero); 

		/// <summary>
		/// GetValue calls this twice: first with a null buffer to learn the type and byte size,
		/// then with a buffer of exactly that size.
		/// </summary>
		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "RegQueryValueEx", SetLastError=true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)] 
		private extern static int RegQueryValueEx( uint hKey,
			string lpValueName,
			int lpReserved, 
			ref RegistryValueKind lpType,
			byte[] lpData,
			ref int lpcbData);

		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "RegSetValueExW", SetLastError=true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)] 
		private extern static int RegSetValueEx(uint hKey,
			string lpValueName,
			int reserved,
			RegistryValueKind type, 
			byte[] data,
			int len); 

		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "RegCloseKey", SetLastError=true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
		private extern static int RegCloseKey( uint hKey); 

		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "RegDeleteKey", SetLastError=true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)] 
		private extern static int RegDeleteKey( uint hKey, string keyName); 

		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "RegDeleteValue", SetLastError=true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)] 
		private extern static int RegDeleteValue(uint hKey, string valueName); 

		[System.Runtime.InteropServices.DllImport("coredll.dll", EntryPoint = "RegFlushKey", SetLastError=true, CharSet = System.Runtime.InteropServices.CharSet.Unicode)] 
		private extern static int RegFlushKey( uint hKey);                      
		#endregion

		/// <summary>
		/// Root handle set by RootKey. OpenSubKey opens every path relative to it, so RootKey must
		/// be called first.
		/// </summary>
		uint m_handle;

		/// <summary>
		/// The Win32 result code that ends both enumeration loops.
		/// </summary>
		private const int ERROR_NO_MORE_ITEMS = 259; 

		public double DLLVersion
		{
			get { return 2.01;}
		}

		#region SetRootKey
		/// <summary>
		/// Only stores the value; nothing is opened or checked until a later call uses it.
		/// </summary>
		public void RootKey(uint Root)
		{
			this.m_handle = Root;
		}
		#endregion

		#region Constructor
		public Registry() 
		{
		}		
		#endregion		

		#region Dispose		
		/// <summary>
		/// Has nothing to release, because each method opens and closes its own handles.
		/// </summary>
		public void Dispose()
		{			
		}

		#endregion

		#region Close
		/// <summary>
		/// Any nonzero result from RegCloseKey becomes an ExternalException, so a failed close is
		/// reported even when the main call succeeded.
		/// </summary>
		void Close( uint handle) 
		{
			int result = RegCloseKey(handle);

			if(result == 0)// ERROR_SUCCESS 
				handle = 0;
					
			else
				throw new System.Runtime.InteropServices.ExternalException("Error closing RegistryKey"); 

		}
		#endregion   

		#region CreateSubKey
		/// <summary>
		/// Opens the parent SubKey and creates NewSubKey beneath it, and RegCreateKeyEx also
		/// succeeds when that key already exists. On failure only the parent is closed, since no
		/// new handle came back. On success both handles are closed, so the key is created but not
		/// kept open.
		/// </summary>
		public void CreateSubKey(string SubKey, string NewSubKey)
		{
			uint created = 0; 
			uint hKey = this.OpenSubKey(SubKey);
			KeyDisposition disposition = 0;
			RegOptions options = RegOptions.NonVolatile;
			int ret = RegCreateKeyEx( hKey, 
						NewSubKey, 
						0, 
						null,
						options,
						0,
						System.IntPtr.Zero, 
						ref created, 
						ref disposition);

			if( ret!=0) // ERROR_SUCCESS 
			{			
				Close(hKey);
				throw new System.Runtime.InteropServices.ExternalException("An error occured creating the registry key.");
			}
		
			//Close Previously opened subkey if it is open
			Close(hKey); 
			Close(created);
 
		}  
		#endregion
		#region OpenSubKey
		/// <summary>
		/// Both the options and the access mask are 0. Any failure, including a subkey that does
		/// not exist, becomes ExternalException, so every public method throws for a missing subkey
		/// before it reaches its own handling of missing values.
		/// </summary>
		uint OpenSubKey(string name)
		{
			uint pHandle = 0;
			int result = RegOpenKeyEx( this.m_handle, name, 0, 0, ref pHandle);

			if(result == 0) // ERROR_SUCCESS
				return pHandle;
			else
				throw new System.Runtime.InteropServices.ExternalException("An error occured retrieving the registry key"); 
		}
		#endregion

		#region DeleteSubTree
		/// <summary>
		/// Makes the same single RegDeleteKey call as DeleteSubKey, and throws when that call
		/// fails.
		/// </summary>
		public void DeleteSubKeyTree(string SubKey, string RemoveKey)
		{
			uint hKey = this.OpenSubKey(SubKey);
			int result = RegDeleteKey(hKey, RemoveKey);
			Close(hKey);
			if(result != 0) // ERROR_SUCCESS
				throw new System.Runtime.InteropServices.ExternalException("An error occured deleting the registry key.");
		}
		#endregion

		#region Delete Subkey
		/// <summary>
		/// The handle is closed before the result is checked, so it is released even when the
		/// delete fails.
		/// </summary>
		public void DeleteSubKey(string SubKey, string RemoveKey)
		{
			uint hKey = this.OpenSubKey(SubKey);
			int result = RegDeleteKey(hKey, RemoveKey); 
			Close(hKey);
			if(result != 0) // ERROR_SUCCESS
				throw new System.Runtime.InteropServices.ExternalException("An error occured deleting the registry key.");
		}//public void 
		#endregion

		#region GetSubKeyNames
		/// <summary>
		/// Reads each name by index into one 256-character buffer, and the length reported by the
		/// native call, without the NUL, tells how much of the buffer the name uses. The names are
		/// sorted with ArrayList's default comparer, so {"b","a"} comes back as {"a","b"}, and a
		/// key with no subkeys gives an empty array.
		/// </summary>
		public string[] GetSubKeyNames(string SubKey)
		{
			uint hKey = this.OpenSubKey(SubKey); 

			int result=0;
			System.Collections.ArrayList foundedKeys = new System.Collections.ArrayList();

			int iSubkeyIndex = 0; 
			char[] sSubkeyName = new char[256];
			int iSubkeyNameLen = sSubkeyName.Length; 

			result = RegEnumKeyEx( hKey, iSubkeyIndex, sSubkeyName, ref iSubkeyNameLen, 0, null, 0, 0); 
			while ( result != ERROR_NO_MORE_ITEMS ) 
			{ 
				foundedKeys.Add( new string( sSubkeyName, 0, iSubkeyNameLen)); 
 				iSubkeyIndex++; 
				// The native call overwrote the length with the size of the last name, so the
				// capacity must be reset or a longer next name would not fit.
				iSubkeyNameLen = sSubkeyName.Length;  //Reinitialize to 256 - defualt;
				result = RegEnumKeyEx( hKey, iSubkeyIndex, sSubkeyName ,ref iSubkeyNameLen, 0, null, 0, 0); 
			} 			
			Close(hKey);

			foundedKeys.Sort();
			return (string[])foundedKeys.ToArray(typeof(string));
		}//public string[] 
		#endregion

		#region SubKeyCount
		/// <summary>
		/// RegQueryInfoKey fills every count and maximum in one call. Only the subkey count is
		/// returned and the rest are discarded, and the handle is closed on both paths.
		/// </summary>
		public int SubKeyCount(string SubKey)
		{
			uint hKey = this.OpenSubKey(SubKey);

		
			int subKeyCount = 0;
				int valueCount = 0;
				int maxSubKeyNameLen = 0;
				int maxClassNameLen = 0;
				int maxValueNameLen = 0;
				int maxValueLen = 0;
                


				char[] className = new char[256];
				int classNameLen = className.Length;

				if (RegQueryInfoKey(hKey, className, ref classNameLen, 
					0, out subKeyCount, 
					out maxSubKeyNameLen, out maxClassNameLen,
					out valueCount, out maxValueNameLen,
					out maxValueLen, 
					0, 0) == 0) //ERROR_SUCCESS
				{
					Close(hKey); 
					return subKeyCount;
				}
				else
				{
					Close(hKey);
					throw new System.Runtime.InteropServices.ExternalException("Error retrieving registry properties"); 
				}
		
		}

		#endregion


		#region Read Accessors

		/// <summary>
		/// A null result, from a missing value or a type GetValue does not decode, becomes "". Any
		/// other non-string result, such as an int from a REG_DWORD, makes the cast throw
		/// InvalidCastException.
		/// </summary>
		public string GetString(string SubKey, string ValueName)
		{
			object value = this.GetValue(SubKey, ValueName);
			if(value!= null)
				return (string)value;
			else
				return "";
		}

		/// <summary>
		/// A missing value gives null rather than an empty array, and a result that is not a string
		/// array makes the cast throw.
		/// </summary>
		public string[] GetStringsArray(string SubKey, string ValueName)
		{
			return (string[])this.GetValue(SubKey, ValueName);
		}

		public byte[] GetBytesArray(string SubKey, string ValueName)
		{
			return (byte[])this.GetValue(SubKey, ValueName);
		}

		/// <summary>
		/// Works only when GetValue returns a boxed int, which means a REG_DWORD of at least 4
		/// bytes. A null result or a boxed byte makes the unboxing throw.
		/// </summary>
		public int GetInt(string SubKey, string ValueName)
		{
			return (int)this.GetValue(SubKey, ValueName);
		}

		/// <summary>
		/// Returns a string for REG_SZ and REG_EXPAND_SZ, string[] for REG_MULTI_SZ, byte[] for
		/// REG_BINARY, an int or byte for REG_DWORD, and null for anything else. Result 87 from the
		/// size query is taken as a missing value and gives null, but the subkey itself must exist
		/// or OpenSubKey throws first. REG_EXPAND_SZ text is returned as stored, without expansion.
		/// </summary>
		public object GetValue(string SubKey, string ValueName)
		{
			RegistryValueKind valueKind = RegistryValueKind.Unknown; 
			uint hKey = this.OpenSubKey(SubKey);
			byte[] value;
			int dataLength=0;
			int result;

			result = RegQueryValueEx( hKey, ValueName, 0, ref valueKind, null, ref dataLength);

			if(result==87) //ERROR_INVALID_PARAMETER
			{
				Close(hKey);
				return null;
			}

			value = new byte[dataLength];
			result = RegQueryValueEx( hKey, ValueName, 0, ref valueKind, value, ref dataLength);

			Close(hKey);                     

			switch (valueKind)                                           
			{                                                            
				case RegistryValueKind.REG_EXPAND_SZ:                   
				case RegistryValueKind.REG_SZ:                          
					string text = System.Text.Encoding.Unicode.GetString(value, 0, dataLength); 
					// Cuts the string at the first NUL. Registry strings are stored with a
					// terminator, e.g. "ab" is 6 bytes: a, b, then NUL. Text with no NUL is
					// returned whole.
					return text.Split((char)0)[0]; 

				case RegistryValueKind.REG_MULTI_SZ:                    
					string s = System.Text.Encoding.Unicode.GetString(value, 0, dataLength); 
					// The list ends with a double NUL. Text before that point is split on single
					// NULs, e.g. "a\0b\0\0" gives {"a","b"}. An empty list, stored as one NUL
					// (2 bytes), gives an empty array.
					if(dataLength <= 2)
						return new string[0];
					s = s.Substring(0 , s.IndexOf("\0\0")); 
					return s.Split(new char[] { (char)0 }); 

				// Returns the raw bytes, as many as the size query reported.
				case RegistryValueKind.REG_BINARY:                      
					return value;                  

				// BitConverter reads the four bytes in machine order: on a little-endian device 01
				// 00 00 00 gives 1 and FF FF FF FF gives -1. Shorter data yields only its first
				// byte, boxed as a byte.
				case RegistryValueKind.REG_DWORD:                       
					if(dataLength < 4)
						return value[0]; 
					else
						return System.BitConverter.ToInt32(value, 0);   
					
				// Unknown or unlisted types give null, which GetString turns into "".
				default:                                                
					return null;                                          
			}     
		}   
		#endregion

		#region GetValueKind
		/// <summary>
		/// Makes only the size query, so no data is read. The result is the enum name, such as
		/// "REG_SZ", and a type code missing from the enum, such as 11, comes back as its number,
		/// "11". A nonzero result becomes a Win32Exception carrying the last error code.
		/// </summary>
		public string GetValueKind(string SubKey, string ValueName)
		{
			uint hKey = this.OpenSubKey(SubKey);
			RegistryValueKind valKind = RegistryValueKind.Unknown; 
			int dataLength = 0; 

			int result = RegQueryValueEx( hKey, ValueName, 0, ref valKind, null, ref dataLength); 
			//close Key
			Close(hKey); 

			if(result != 0) // ERROR_SUCCESS
				throw new System.ComponentModel.Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error(), "Error retrieving value type"); 
			

			return valKind.ToString(); 
			
		}//public object GetValueKind
		#endregion
        
		#region Write Access
            
		#region SetStringValue
		/// <summary>
		/// Appends a NUL and encodes the text as UTF-16, so "7" is written as 4 bytes, and GetValue
		/// cuts at that NUL when reading. The length passed to the native call includes the
		/// terminator.
		/// </summary>
		public void SetStringValue(string SubKey, string ValueName, string Value)
		{             
			RegistryValueKind valueKind = RegistryValueKind.REG_SZ; 
			byte[] data = System.Text.Encoding.Unicode.GetBytes (Value + (char)0);
			int dataLen = data.Length; 
			uint hKey = this.OpenSubKey(SubKey); 

			int result = RegSetValueEx( hKey, ValueName, 0, valueKind, data, dataLen); 

			Close(hKey); 
			if(result != 0)
				throw new System.ComponentModel.Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error(), "Error writing to the RegistryKey"); 
		}
		#endregion
		#region SetDWordValue
		/// <summary>
		/// The uint cast keeps the bits, so -1 is stored as FF FF FF FF and reads back through
		/// GetInt as -1. The data is always 4 bytes.
		/// </summary>
		public void SetDWordValue(string SubKey, string ValueName, int Value)
		{ 
			RegistryValueKind valueKind = RegistryValueKind.REG_DWORD; 
			byte[] data = System.BitConverter.GetBytes ((uint)Value);
			int dataLen = data.Length; 
			uint hKey = this.OpenSubKey(SubKey);

			int result = RegSetValueEx( hKey, ValueName, 0, valueKind, data, dataLen); 

			Close(hKey); 

			if(result != 0) // ERROR_SUCCESS 
				throw new System.ComponentModel.Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error(), "Error writing to the RegistryKey"); 

		}
		#endregion
		#region SetBinaryValue
		/// <summary>
		/// Writes the array exactly as given. A null array throws at data.Length before any key is
		/// opened.
		/// </summary>
		public void SetBinaryValue(string SubKey, string ValueName, byte[] Value)
		{
			RegistryValueKind valueKind = RegistryValueKind.REG_BINARY; 
			byte[] data = Value;   
			int dataLen = data.Length; 
			uint hKey = this.OpenSubKey(SubKey); 

			int result = RegSetValueEx(hKey, ValueName, 0, valueKind, data, dataLen); 

			Close(hKey); 

			if(result != 0)
				throw new System.ComponentModel.Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error(), "Error writing to the RegistryKey"); 
		}
		#endregion

		#region SetMultiStringValue
		/// <summary>
		/// Each string gets a NUL and one more NUL closes the list, so {"a","b"} becomes
		/// "a\0b\0\0", which is 10 bytes. An empty array becomes a single NUL of 2 bytes, and
		/// GetValue reads that back as an empty array.
		/// </summary>
		public void SetMultiStringValue(string SubKey, string ValueName, string[] Value)
		{
			RegistryValueKind valueKind = RegistryValueKind.REG_MULTI_SZ;
			byte[] data; 
			System.Text.StringBuilder sbStrings = new System.Text.StringBuilder(); 
			foreach( string s in Value)             
			{
				sbStrings.Append( s + (char)0);
			}
			sbStrings.Append((char)0); 
        
			data = System.Text.Encoding.Unicode.GetBytes(sbStrings.ToString()); 
        
			int dataLen = data.Length; 
			uint hKey = this.OpenSubKey(SubKey); 

			int result = RegSetValueEx(hKey, ValueName, 0, valueKind, data, dataLen); 

			Close(hKey); 

			if(result != 0)
				throw new System.ComponentModel.Win32Exception(System.Runtime.InteropServices.Marshal.GetLastWin32Error(), "Error writing to the RegistryKey"); 
		}
		#endregion

		#region DeleteValue
		/// <summary>
		/// The handle is closed before the result is checked, so it is released on failure too.
		/// </summary>
		public void DeleteValue(string SubKey, string ValueName)
		{

			uint hKey = this.OpenSubKey(SubKey);
			int result = RegDeleteValue(hKey, ValueName);
			Close(hKey); 
			// Every failure, such as a missing value, is reported as ArgumentException.
			if(result != 0)//ERROR_SUCCESS
				throw new System.ArgumentException("name is not a valid reference to a value (and throwOnMissingValue is true) or name is null"); 

		}
		#endregion
            
		#endregion


		#region GetValueNames
		/// <summary>
		/// Uses the same loop as GetSubKeyNames, over value names. The type and data arguments are
		/// 0 and null, so only the names are read, and the result is sorted the same way.
		/// </summary>
		public string[] GetValueNames(string SubKey)
		{
			uint hKey = this.OpenSubKey(SubKey); 
                  

			int result=0;
			System.Collections.ArrayList foundedValues = new System.Collections.ArrayList();

			int iValueIndex = 0; 
			char[] sValueName = new char[256];
			int iValueNameLen = sValueName.Length; 

			result = RegEnumValue( hKey, iValueIndex, sValueName, ref iValueNameLen, 0, 0, null, 0);

			while ( result != ERROR_NO_MORE_ITEMS ) 
			{                      
				foundedValues.Add( new string( sValueName, 0, iValueNameLen)); 

				iValueIndex++; 
				iValueNameLen = sValueName.Length;  //Reinitialize to 256 - defualt;
				result = RegEnumValue( hKey, iValueIndex, sValueName ,ref iValueNameLen, 0, 0, null, 0); 
			} 
			Close(hKey); 
                                
			foundedValues.Sort(); 
			return (string[])foundedValues.ToArray(typeof(string));                     
		}//public string[] 
		#endregion

		#region ValueCount
		/// <summary>
		/// Makes the same RegQueryInfoKey call as SubKeyCount but returns the value count.
		/// </summary>
		public int ValueCount(string SubKey)
		{
			uint hKey = this.OpenSubKey(SubKey); 

			int valueCount = 0;
			int subKeyCount = 0;
			int maxSubKeyNameLen = 0;
			int maxClassNameLen = 0;
			int maxValueNameLen = 0;
			int maxValueLen = 0;
            


			char[] className = new char[256];
			int classNameLen = className.Length; 
		
			if (RegQueryInfoKey(hKey, className, ref classNameLen, 
				0, out subKeyCount, 
				out maxSubKeyNameLen, out maxClassNameLen,
				out valueCount, out maxValueNameLen, 
				out maxValueLen, 
				0, 0) == 0) //ERROR_SUCCESS
			{
				Close(hKey); 
				return valueCount; 
			}
			else
			{
				Close(hKey); 
				throw new System.Runtime.InteropServices.ExternalException("Error retrieving registry properties"); 
			}		 
		}
		#endregion
	}
}
