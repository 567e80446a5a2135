namespace Microsoft.FSharp.Core {
    
    
    [System.Serializable()]
    [System.FlagsAttribute()]
    public enum CompilationRepresentationFlags {
        
        None = 0,
        
        Static = 1,
        
        Instance = 2,
        
        ModuleSuffix = 4,
        
        UseNullAsTrueValue = 8,
        
        Event = 16,
    }
    
    [System.Serializable()]
    public enum SourceConstructFlags {
        
        None = 0,
        
        SumType = 1,
        
        RecordType = 2,
        
        ObjectType = 3,
        
        Field = 4,
        
        Exception = 5,
        
        Closure = 6,
        
        Module = 7,
        
        UnionCase = 8,
        
        Value = 9,
        
        KindMask = 31,
        
        NonPublicRepresentation = 32,
    }
}
namespace System.Collections {
    
    
    public interface IStructuralComparable {
        
        int CompareTo(object other, System.Collections.IComparer comparer);
    }
    
    public interface IStructuralEquatable {
        
        bool Equals(object other, System.Collections.IEqualityComparer comparer);
        
        int GetHashCode(System.Collections.IEqualityComparer comparer);
    }
}
namespace System {
    
    
    internal interface ITuple {
        
        string ToString(System.Text.StringBuilder sb);
        
        int GetHashCode(System.Collections.IEqualityComparer comparer);
        
        int Size {
            get;
        }
    }
    
    public interface IObservable<T> {
        System.IDisposable Subscribe(System.IObserver<T> observer);
    }
    
    public interface IObserver<T> {
        void OnNext(T value);
        
        void OnError(System.Exception error);
        
        void OnCompleted();
    }
}
