// Stand-in for the C++ standard library objects (std::string, std::vector, std::map, their
// allocators, iterators and exception classes) as the native image-file engine lays them out.
// The glue in ImageFileEngine only passes pointers to them around and reads them through raw
// offsets, so each one is an opaque value type here.
namespace std
{
    public struct _Container_base0 { }
    public struct _Container_base12 { }
    public struct _Iterator_base0 { }
    public struct _Iterator_base12 { }
    public struct _Nonscalar_ptr_iterator_tag { }
    public struct _Scalar_ptr_iterator_tag { }
    public struct _System_error { }
    public struct au { }
    public struct av { }
    public struct bc { }
    public struct bm { }
    public struct bs { }
    public struct bv { }
    public struct bx { }
    public struct cf { }
    public struct cg { }
    public struct ci { }
    public struct cq { }
    public struct cr { }
    public struct ct { }
    public struct error_category { }
    public struct error_code { }
    public struct error_condition { }
    /// <summary>
    /// This stub is an empty value type, whereas the library's std::exception is a class whose
    /// virtual what() gives its message; nothing of that message is kept here.
    /// </summary>
    public struct exception { }
    public struct exception_ptr { }
    public struct gc { }
    public struct gv { }
    public struct gw { }
    public struct gx { }
    public struct gy { }
    public struct gz { }
    public struct ha { }
    public struct hg { }
    public struct hh { }
    public struct jt { }
    public struct kg { }
    public struct kh { }
    public struct ki { }
    public struct lo { }
    public struct lp { }
    public struct lq { }
    public struct lr { }
    public struct ls { }
    public struct lt { }
    public struct lu { }
    public struct lv { }
    public struct lw { }
    public struct lx { }
    public struct mf { }
    public struct mg { }
    public struct mh { }
    public struct mi { }
    public struct mj { }
    public struct mk { }
    public struct ml { }
    public struct mm { }
    public struct mo { }
    public struct mp { }
    public struct mq { }
    public struct ms { }
    public struct mt { }
    public struct mu { }
    public struct mx { }
    public struct my { }
    public struct nb { }
    public struct nc { }
    public struct nd { }
    public struct ne { }
    public struct nj { }
    public struct nk { }
    public struct nl { }
    public struct nm { }
    public struct np { }
    public struct nr { }
    public struct ns { }
    public struct nt { }
    public struct nw { }
    public struct ny { }
    public struct nz { }
    public struct oa { }
    public struct od { }
    public struct of { }
    public struct oh { }
    public struct oi { }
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

namespace stdext
{
    public struct mn { }
    public struct mr { }
    public struct mz { }
    public struct na { }
    public struct nh { }
    public struct ni { }
}
