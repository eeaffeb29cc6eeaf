// Stand-in for the C++ standard library objects (exceptions, error codes, allocators, iterators,
// locale ids) as the native driver layer lays them out. The wrapper glue only passes pointers to
// them around and reads them through raw offsets, so each one is an opaque value type here.
namespace std
{
    public struct _Allocator_wrapper { }
    public struct _Char_allocator { }
    public struct _Container_base12 { }
    public struct _Facet_holder { }
    public struct _Iterator_base12 { }
    public struct _Proxy_allocator { }
    public struct _Ptr_holder { }
    public struct _Rebound_allocator { }
    public struct _System_error { }
    public struct error_category { }
    public struct error_code { }
    public struct error_condition { }
    public struct exception { }
    public struct exception_ptr { }
    public struct runtime_error { }
    public struct system_error { }

    public struct ios_base
    {
        public struct failure { }
    }

    public struct locale
    {
        public struct id { }
    }
}
