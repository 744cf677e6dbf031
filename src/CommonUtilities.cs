using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections;
using System.Windows.Automation;

namespace CommonCS
{
    public static class CommonUtilities
    {
        // common utilities

        /////////////////////////////////////////////////////////////////////

        public static T NumToEnum<T>(int i)
        {
            // not able (because of T) to make this a constraint of type Enum
            return (T)Enum.ToObject(typeof(T), i);
        }

        // this returns the corresponding string to the enumerate e, without the qualifier.
        // Example: CommonCS.Result1.Win yields string Win
        public static string EnumToString( Enum e)
        {
            return Enum.GetName( e.GetType(), e);
        }

        // convert a string to an enum item of type enumType
        // for example: StringToEnum("Win", typeof(CommonCS.Result1))
        public static Enum StringToEnum( string s, Type enumType)
        {
            // case insensitive, and underscores are converted to spaces as part of comparison 

            foreach ( FieldInfo fieldInfo in enumType.GetFields( BindingFlags.Static | BindingFlags.Public))
            {
                if ( string.Compare( fieldInfo.Name.Replace('_',' '), s, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    return (Enum) Enum.Parse( enumType, fieldInfo.Name, true); // there is a Parse case, but this method ignores underscores and is not case sensitive. weird
                }
            }

            throw new ArgumentOutOfRangeException( s);
        }

        // names of the enum items, with underscores converted to spaces
        public static IEnumerable<string> EnumToList( Type enumtype)
        {
            foreach ( FieldInfo fieldInfo in enumtype.GetFields( BindingFlags.Static | BindingFlags.Public))
                yield return fieldInfo.Name.Replace('_', ' ');
        }


        /////////////////////////////////////////////////////////////////////

        // C# is supposed to have this built in. nullable == true go fail
        public static bool IsNullOrFalse(this bool? dialogResult)
        {
            return dialogResult == null || dialogResult.Value == false;
        }


        /////////////////////////////////////////////////////////////////////

        // This would all be simpler if CompareTo() had an argument of 
        // IComparable and I wouldn't have to worry about the typing.

        public static T Max<T>(T x, T y) where T : IComparable
        {
            if ( x.CompareTo( y) >= 0)
                return x;
            else
                return y;
        }

        public static T Min<T>(T x, T y) where T : IComparable
        {
            if (x.CompareTo(y) <= 0)
                return x;
            else
                return y;
        }

        public static T Max<T>(T x, T y, T z) where T : IComparable
        {
            return Max( x, Max( y, z));
        }

        public static T Min<T>(T x, T y, T z) where T : IComparable
        {
            return Min(x, Min(y, z));
        }

        public static double Average(params object[] list)
        {
            double sum = 0;
            int c = 0;

            foreach ( object o in list)
            {
                TypeCode tc = Type.GetTypeCode(o?.GetType());
                double? d = tc >= TypeCode.SByte && tc <= TypeCode.Decimal ? Convert.ToDouble(o) : (double?)null;

                if (d != null)
                {
                    sum += d.Value;
                    c += 1;
                }
            }

            if ( c > 0)
                return sum / c;

            return 0;
        }

        private static T MinOrMax<T>(bool bmax, object[] list) where T : IComparable , new()
        {
            if (list.Length == 0)
                return default(T) != null ? default(T) : new T();

            T selected = (T)Convert.ChangeType(list[0], typeof(T), null);

            foreach ( var o in list)
            {
                T t = (T) Convert.ChangeType( o, typeof(T), null);

                if ((!bmax && t.CompareTo(selected) < 0) || (bmax && t.CompareTo(selected) > 0))
                    selected = t;
            }

            return selected;
        }

        public static T Min<T>( params object[] list) where T : IComparable, new()
        {
            return MinOrMax<T>( false, list);
        }

        public static T Max<T>( params object[] list) where T : IComparable, new()
        {
            return MinOrMax<T>( true, list);
        }

        
        /////////////////////////////////////////////////////////////////////

        public static T Limit<T>(this T x, T min, T max) where T : IComparable
        {
            if ( x.CompareTo( min) < 0)
                return min;

            if (x.CompareTo(max) > 0)
                return max;

            return x;
        }

        public static void LimitIndex( ref int index, int arraySize)
        {
            if (index < 0)
                index = 0;

            if (index >= arraySize)
                index = arraySize - 1;
        }

        public static float Sign( float f)
        {
            return (f >= 0) ? 1 : -1;
        }

        /////////////////////////////////////////////////////////////////////

        // http://stackoverflow.com/questions/1659541/whats-the-best-linq-way-to-turn-a-listt-into-an-observablecollectiont
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> list)
        {
            var observableCollection = new ObservableCollection<T>();

            foreach ( T t in list)
            {
                observableCollection.Add(t);
            }

            return observableCollection;
        }

        // add to dictionary if not accessible by key
        public static void SafeAdd<K, V>(this IDictionary<K, V> dict, K key, V value)
        {
            // if there's an existing valie in the db, does not replace it
            if (!dict.ContainsKey(key))
                dict.Add(key, value);
        }

        // return dictionary value or add a new one and return (wrap the Add sequence above)
        public static V GetOrAdd<K, V>( this IDictionary<K,V> dict, K key) where V: new()
        {
            V value;

            if (dict.TryGetValue(key, out value))
                return value;

            value = new V();

            dict.Add(key, value);

            return value;
        }

        public static double MinOrDefault<TSource>( this IEnumerable<TSource> source, Func<TSource, double> selector, double defaultValue)
        {
            if (source.Any())
                return source.Min(selector);

            return defaultValue;
        }

        public static double MaxOrDefault<TSource>(this IEnumerable<TSource> source, Func<TSource, double> selector, double defaultValue)
        {
            if (source.Any())
                return source.Max(selector);

            return defaultValue;
        }

        /////////////////////////////////////////////////////////////////////

        public static void ShowErrorTrace( string caption, Exception ex)
        {
            Trace( "Error in {0}: {1}\nStack Trace:\n{2}\n", caption, ex.Message, ex.StackTrace);
        }

        public static void ShowErrorMsgBox( string caption, Exception ex)
        {
            MessageBox.Show( ex.Message, caption, MessageBoxButton.OK);
            ShowErrorTrace( caption, ex);
        }

        public static volatile bool traceInRelease = false;

        [Conditional("TRACE")]
        public static void Trace(string format, params object[] list)
        {
#if DEBUG
            if ( traceInRelease) // for acutely necessary messages, release or debug
                System.Diagnostics.Trace.WriteLine(string.Format(format, list));
            else
                Console.WriteLine(string.Format(format, list));
#endif
        }

        // forces trace messages to be included even in release

        public static void TraceRelease(string format, params object[] list)
        {
            var msg = DateTime.Now.ToString() + ": " + string.Format(format, list).TrimEnd('\n', '\r');
            System.Diagnostics.Trace.WriteLine(msg);
        }

        public static void Throw(string format, params object[] list)
        {
            throw new Exception(string.Format(format, list));
        }


        /////////////////////////////////////////////////////////////////////

        // file I/O, etc.

        public static void Write(this Stream stream, byte[] bytes)
        {
            stream.Write( bytes, 0, bytes.Length);
        }

        public static void Write(this Stream stream, string s)
        {
            stream.Write( TextUtilities.ToBytes( s));
        }

        public static void ToFile(this string s, string filename)
        {
            StreamWriter sw = new StreamWriter(filename);
            sw.Write( s);

            sw.Flush();
            sw.Close();
        }

        public static string StringFromFile( string filename)
        {
            if (!File.Exists( filename))
                return string.Empty;

            StringBuilder sb = new StringBuilder();
            string line;

            using (StreamReader sr = new StreamReader( filename))
            {
                while ((line = sr.ReadLine()) != null)
                    sb.AppendLine( line);
            }

            return sb.ToString();
        }

        public static string StringFromStream( System.IO.Stream stream)
        {
            byte[] buffer = new byte[stream.Length];
            for (int n, read = 0; read < buffer.Length && (n = stream.Read(buffer, read, buffer.Length - read)) > 0; )
                read += n;

            return Encoding.UTF8.GetString(buffer);
        }

        public static void ToFile(this IEnumerable<string> ls, string filename)
        {
            TextWriter tw = new StreamWriter(filename);

            foreach (string s in ls)
                tw.WriteLine(s);

            tw.Flush();
            tw.Close();
        }

        public static List<string> ListOfStringsFromFile( string filename)
        {
            List<string> list = new List<string>();
            TextReader tr;

            try
            {
                tr = new StreamReader(filename);
            }
            catch ( Exception)
            {
                return list;
            }

            while (true)
            {
                string line = tr.ReadLine();

                if (line == null)
                    break;

                list.Add(line);
            }

            list.TrimExcess();
            tr.Close();
            return list;
        }

        public static void ClearDirectory( string path)
        {
            if (!Directory.Exists(path))
                return;
            
            string[] files = Directory.GetFiles(path, "*.*");

            foreach (string file in files)
                File.Delete(file);
        }

        public static string DateTimeToMySQLString( DateTime dt)
        {
            return string.Format( @"'{0:0000}-{1:00}-{2:00} {3:00}:{4:00}:{5:00}'", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }

        public static string DateToMySQLString( DateTime dt)
        {
            return string.Format(@"'{0:0000}-{1:00}-{2:00}'", dt.Year, dt.Month, dt.Day);
        }

        public static string DateTimeToFileString(DateTime dt)
        {
            return string.Format(@"{0:0000}-{1:00}-{2:00} {3:00}-{4:00}-{5:00}", dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
        }

        public static string DateToFileString(DateTime dt)
        {
            return string.Format(@"{0:0000}-{1:00}-{2:00}", dt.Year, dt.Month, dt.Day);
        }

        public static string LoadTextFromResource( string resourceName)
        {
            var resourceInfo = System.Windows.Application.GetResourceStream( new Uri(resourceName, UriKind.Relative));

            using (StreamReader sr = new StreamReader(resourceInfo.Stream))
            {
                return sr.ReadToEnd();
            }
        }

        /////////////////////////////////////////////////////////////////////

        // visual tree iterator from http://stackoverflow.com/a/2001979 with type casting and a way to select the starting level removed

        // http://msdn.microsoft.com/en-us/library/ms621588.aspx
        public static IEnumerable<DependencyObject> EnumerateChildren(this DependencyObject o)
        {
            int n = VisualTreeHelper.GetChildrenCount(o);

            for (int i = 0; i < n; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(o, i);

                yield return child;

                foreach (DependencyObject descendants in child.EnumerateChildren())
                    yield return descendants;
            }
        }

        public static IEnumerable<DependencyObject> EnumerateParents(this DependencyObject o)
        {
            DependencyObject parent = o;

            while ((parent = VisualTreeHelper.GetParent(parent)) != null)
                yield return parent;
        }

        public static long LongHash( this string s)
        {
            byte[] hash;
            lock (sha256)
                hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(s));
            long q = 0;
            int shift = 0;

            for (int i = 0; i < hash.Length; i++)
            {
                q = q + ((long)hash[i] << shift);
                shift = shift + 8;

                if (shift >= 64)
                    shift = 0;
            }

            return q;
        }

        public static readonly SHA256Managed sha256 = new SHA256Managed();

        
        /////////////////////////////////////////////////////////////////////

        public static int DoubleToPercents( double ratio)
        {
            return (int)Math.Round(100*ratio).Limit(0, 100);
        }

        
        /////////////////////////////////////////////////////////////////////

        public sealed class MinMax
        {
            public int min = int.MaxValue;
            public int max = int.MinValue;
            public int irmin = -1;
            public int irmax = -1;
            public int count = 0;
            public int sum = 0;

            public bool IsNew { get { return irmin == -1; } }

            public void Reset()
            {
                min = int.MaxValue;
                max = int.MinValue;
                irmin = -1;
                irmax = -1;
                count = 0;
                sum = 0;
            }

            public void Update(int v, int ir)
            {
                if (v < min)
                {
                    min = v;
                    irmin = ir;
                }

                if (v > max)
                {
                    max = v;
                    irmax = ir;
                }

                sum += v;
                count += 1;
            }

            public void UpdateMinOnly(int v, int ir)
            {
                if (v < min)
                {
                    min = v;
                    irmin = ir;
                }
            }

            public void UpdateMaxOnly(int v, int ir)
            {
                if (v > max)
                {
                    max = v;
                    irmax = ir;
                }
            }

            public int Range { get { return max - min; } }

            public float Average { get { return count != 0 ? (float)sum / count : 0; } }
            public int Sum { get { return sum; } }
            public int Num { get { return count; } }
        }


        /////////////////////////////////////////////////////////////////////

        public sealed class EqualityComparer<T> : IEqualityComparer<T>
        {
            // Methods to compute equality comparisons between objects of type T.
            public EqualityComparer( Func<T, T, bool> EqualityComparerMethod, Func<T, int> HashCodeMethod)
            {
                this.EqualityComparerMethod = EqualityComparerMethod;
                this.HashCodeMethod = HashCodeMethod;
            }

            public Func<T, T, bool> EqualityComparerMethod { get; set; }
            public Func<T, int> HashCodeMethod { get; set; }

            public bool Equals(T x, T y)
            {
                return EqualityComparerMethod(x, y);
            }

            public int GetHashCode(T x)
            {
                return HashCodeMethod(x);
            }
        }

        public sealed class WaitableTimer
        {
            private readonly Timer timer;
            public AutoResetEvent timerEvent = new AutoResetEvent(false);

            public static void OnTimer( Object obj)
            {
                if (obj == null)
                    return;

                (obj as WaitableTimer).timerEvent.Set();
            }

            public WaitableTimer(int dueTime, int repeat)
            {
                timer = new Timer( OnTimer, this, dueTime, repeat);
            }

            public void Change(int dueTime, int repeat)
            {
                timer.Change(dueTime, repeat);
            }
        }

        /////////////////////////////////////////////////////////////////////

        // simple quick serializer

        public static MemberFilter filterForSerializer = (MemberInfo m, object crit) =>
        {
            Type mtype = m.DeclaringType;

            if (m.MemberType == MemberTypes.Field)
            {
                FieldInfo fi = m as FieldInfo;

                if (fi.IsInitOnly || fi.IsLiteral)
                    return false;  // is read only or const
            }
            else if (m.MemberType == MemberTypes.Property)
            {
                PropertyInfo pi = m as PropertyInfo;

                if (pi.GetIndexParameters().Length > 0 || 
                    (!pi.CanWrite && (!mtype.IsGenericType || mtype.GetGenericTypeDefinition() != typeof(KeyValuePair<,>))) ||  // need read only properties for dictionaries
                    !pi.CanRead)
                    return false;  // is an indexed property or write only
            }

            return true;
        };

        private static readonly Dictionary<Tuple<string, MemberFilter>, MemberInfo[]> micache = new Dictionary<Tuple<string, MemberFilter>, MemberInfo[]>();

        public static MemberInfo[] FindMembers(Type type, MemberFilter filter)
        {
            if (type == null) return new MemberInfo[] { };

            MemberInfo[] match;
            var key = Tuple.Create(type.AssemblyQualifiedName, filter);

            lock (micache)
            {
                if (micache.TryGetValue(key, out match))
                    return match;
            }

            match = type.FindMembers(MemberTypes.Field | MemberTypes.Property, BindingFlags.Public | BindingFlags.Instance, filter, null);

            lock (micache)
            {
                micache[key] = match;
            }

            return match;
        }

        public static void GetFieldsAndPropertiesFrom(this object dst, object src, params string[] names)
        {
            if (dst == null || src == null) throw new ArgumentNullException();

            Type dstType = dst.GetType();
            Type srcType = src.GetType();
            object[] index = new object[] { };

            if (names.Length > 0)
            {
                foreach (var name in names)
                {
                    try
                    {
                        dstType.GetField(name).SetValue(dst, srcType.GetField(name).GetValue(src));
                    }
                    catch (Exception)
                    {
                        try
                        {
                            dstType.GetProperty(name).SetValue(dst, srcType.GetProperty(name).GetValue(src, index), index);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            else
            {
                FieldInfo[] dstFields;

                dstFields = dstType.GetFields();
                foreach (var dstField in dstFields)
                {
                    try
                    {
                        dstField.SetValue(dst, srcType.GetField(dstField.Name).GetValue(src));
                    }
                    catch (Exception)
                    {
                    }
                }

                PropertyInfo[] dstProperties = dstType.GetProperties();
                foreach (var dstProperty in dstProperties)
                {
                    try
                    {
                        dstProperty.SetValue(dst, srcType.GetProperty(dstProperty.Name).GetValue(src, index), index);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        // http://stackoverflow.com/a/6566928
        private static bool CompareNameAndType(MemberInfo candidate, object propinfo)
        {
            var prop = propinfo as PropertyInfo;
            if (prop == null)
                return false;  // or true, if you want to consider the member match. 
            return candidate.Name == prop.Name && candidate.GetType() == prop.PropertyType;
        }

        /////////////////////////////////////////////////////////////////////

        // http://stackoverflow.com/a/4079403

        // remove all items matching criteria.
        public static void RemoveWhere<T>(this ICollection<T> Coll, Func<T, bool> Criteria)
        {
            List<T> ItemsToRemove = Coll.Where(Criteria).ToList();

            foreach (var Item in ItemsToRemove)
            {
                Coll.Remove(Item);
            }
        }

        /////////////////////////////////////////////////////////////////////

        public static T GetFirstParentOfType<T>( this FrameworkElement th) where T : DependencyObject
        {
            return th.EnumerateParents().FirstOrDefault(p => p is T) as T;
        }

        public static T GetFirstChildOfType<T>(this FrameworkElement th) where T : DependencyObject
        {
            return th.EnumerateChildren().FirstOrDefault(p => p is T) as T;
        }

        
        /////////////////////////////////////////////////////////////////////

        // http://stackoverflow.com/a/2112256 - add key commands to element

        public delegate void KbdHandler();

        public static void AddKbdHandlers(UIElement control, params object[] hdlrs_list)
        {
            control.KeyDown += (sender, e) =>
                {
                    for (int i = 0; i < hdlrs_list.Length; i += 2)
                    {
                        if (e.Key == (Key) hdlrs_list[i])
                        {
                            ((KbdHandler) hdlrs_list[i + 1])();
                            e.Handled = true;
                            return;
                        }
                    }
                };
        }

        public static bool IsLetterOrDigit(this Key key)
        {
            string name = key.ToString();

            return name.Length == 1 && char.IsLetterOrDigit(name[0]);
        }

        
        /////////////////////////////////////////////////////////////////////

        // sorted list stuff

        // http://www.codeproject.com/Articles/19789/A-Generic-T-BitArray
        public class ComparerForComparable<T> : IComparer<T> where T:IComparable<T>
        {
            public int Compare( T x, T y)
            {
                return x.CompareTo(y);
            }
        }

        public static int InsertSortedUnique<T>(this List<T> list, T t, IComparer<T> comparer)
        {
            int ix = list.BinarySearch(t, comparer);

            if ( ix >= 0)
                return ix;

            ix = ~ix;
            list.Insert(ix, t);
            return ix;
        }

        public static int InsertSortedUnique<T>( this List<T> list, T t) where T:IComparable<T>
        {
            return InsertSortedUnique( list, t, new ComparerForComparable<T>());
        }


        /////////////////////////////////////////////////////////////////////

        public static bool IsWithin(this Point point, FrameworkElement fe)
        {
            return point.X >= 0 && point.Y >= 0 && point.X < fe.ActualWidth && point.Y < fe.ActualHeight;
        }

        public static Visibility ToVisibility(this bool b)
        {
            return b ? Visibility.Visible : Visibility.Collapsed;
        }


        /////////////////////////////////////////////////////////////////////

        public static void ThrowIfNull(params object[] objects)
        {
            foreach (var o  in objects)
                if (o == null)
                    throw new ArgumentException();
        }

        /////////////////////////////////////////////////////////////////////

        // http://stackoverflow.com/a/11399655
        private static double RoundSignificantDigits(double value, int sigFigures, out int roundingPosition)
        {
            roundingPosition = 0;

            // If the value is 0 then we don't have anything to round.
            if (value == 0)
                return value;

            // Return NaN, PositiveInfinity and NegativeInfinity as is.
            if (double.IsNaN(value))
                return double.NaN;

            if (double.IsPositiveInfinity(value))
                return double.PositiveInfinity;

            if (double.IsNegativeInfinity(value))
                return double.NegativeInfinity;

            // Validate the significant figures argument
            if (sigFigures < 1 || sigFigures > 14)
                throw new ArgumentOutOfRangeException("sigFigures", value, "The sigFigures argument must be between 0 and 15 exclusive.");

            // We need to known the magnitude of the value.
            roundingPosition = sigFigures - 1 - (int)Math.Floor(Math.Log10(Math.Abs(value)));

            // Check if we are in the business of rounding up or truncating.
            return roundingPosition > 0 && roundingPosition < 15 ? Math.Round(value, roundingPosition, MidpointRounding.AwayFromZero) : Math.Round(value / Math.Pow(10, Math.Ceiling(Math.Log10(Math.Abs(value)))), sigFigures, MidpointRounding.AwayFromZero) * Math.Pow(10, Math.Ceiling(Math.Log10(Math.Abs(value))));
        }

        public static double RoundSignificantDigits(this double value, int sigFigures)
        {
            int roundingPosition;

            return RoundSignificantDigits(value, sigFigures, out roundingPosition);
        }

    }
}
