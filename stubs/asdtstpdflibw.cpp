/*
 * Stand-in for asdtstpdflibw.dll, the PDF timestamp library. Debian's libqpdf reads the PDFs, their
 * passwords and pages; the token comes from the asdtst stand-in beside it (same Basic user, same
 * last communication error). A timestamp is written as an incremental update holding a document
 * timestamp dictionary whose /Contents is the token and whose /ByteRange covers the input's
 * bytes. No seal is drawn (no renderer is rebuilt) and no validation data is built: the seal
 * settings are only checked and recorded in the dictionary as numbers.
 */
#include <qpdf/QPDF.hh>
#include <qpdf/QPDFExc.hh>
#include <qpdf/QPDFPageDocumentHelper.hh>
#include <openssl/sha.h>

#include <algorithm>
#include <cstdint>
#include <cstdio>
#include <cstdlib>
#include <cstring>
#include <fstream>
#include <iterator>
#include <memory>
#include <sstream>
#include <string>
#include <vector>

#include "asdtst_stub.h"

/* Struct layouts of src/Interop (CharSet.Auto strings are single-byte under Mono). */
struct ASDTSTPDFCommParams {
    char address[256];
    uint32_t comm_timeout;
    void *proxy;
};
struct ASDTSTPDFInputFileParamsEx2 {
    void *doc;
    void *password;
};
struct ASDTSTPDFOutputFileParams {
    void *doc;
    char szTmpDir[256];
};
struct ASDTSTAPPTimeZone {
    uint32_t timezone_id;
    int32_t timezone_difference;
};
struct ASDTSTPDFDocPoint {
    uint32_t unit;
    int32_t origin_type;
    uint32_t x;
    uint32_t y;
};
struct ASDTSTPDFImprint {
    int imprint_type;
    int tranceparency;
    int page;
    ASDTSTPDFDocPoint point;
    int date_format_no;
    int time_format_no;
    int need_linkable;
};
struct ASDTSTPDFCRLCommParams {
    int comm_timeout;
    void *proxy;
};
struct ASDTSTPDFCreationParamsEx4 {
    int commtype;
    void *license;
    ASDTSTPDFCommParams comm;
    int policy;
    ASDTSTPDFInputFileParamsEx2 input_file;
    ASDTSTPDFOutputFileParams output_file;
    ASDTSTAPPTimeZone timezone;
    ASDTSTPDFImprint imprint;
    ASDTSTPDFCRLCommParams crl_comm;
};
struct ASDTSTPDFLTVCreationParamsEx {
    int commtype;
    void *license;
    ASDTSTPDFCommParams comm;
    int policy;
    ASDTSTPDFInputFileParamsEx2 input_file;
    ASDTSTPDFOutputFileParams output_file;
    ASDTSTPDFCRLCommParams crl_comm;
};
struct ASDTSTUProxyUser {
    int use_proxy_dialog;
    char domain[256];
    char user[256];
    char password[256];
};
struct ASDTSTUProxy {
    int type;
    char address[128];
    ASDTSTUProxyUser proxy_user;
    void *proxy_dialog_parent;
};
struct ASDTSTPDFPasswordEx2 {
    unsigned char owner_password[127];
    uint32_t owner_password_len;
    unsigned char user_password[127];
    uint32_t user_password_len;
};
struct ASDTSTTimeStampToken {
    void *buf;
    uint32_t buf_len;
};
struct ASDTSTHashEx {
    char hashAlgorithmOid[128];
    unsigned char hashedMessage[128];
    uint32_t hashedMessageLen;
};
struct ASDTSTPDFTimeStampListEx {
    ASDTSTPDFTimeStampListEx *next;
    ASDTSTTimeStampToken token;
    int verify_result;
    ASDTSTAPPTimeZone timezone;
    ASDTSTPDFImprint imprint;
    ASDTSTHashEx hash;
};

namespace {

enum : unsigned { ACCESS_READ = 0x1, ACCESS_WRITE = 0x2, ACCESS_OVER_WRITE = 0x4 };
enum { COMM_TYPE_SAMLIB = 0, COMM_TYPE_ANLIB = 1, GENERATION_NORMAL = 0 };
const char *const SHA256_OID = "2.16.840.1.101.3.4.2.1";

struct Doc {
    std::string path;
    unsigned access;
};

bool read_file(const std::string &path, std::string &bytes)
{
    std::ifstream in(path, std::ios::binary);
    if (!in)
        return false;
    bytes.assign(std::istreambuf_iterator<char>(in), std::istreambuf_iterator<char>());
    return true;
}

/* The tokens of the document timestamps in the file, in file order. */
std::vector<std::string> find_tokens(const std::string &pdf)
{
    std::vector<std::string> tokens;
    for (size_t at = pdf.find("/Type /DocTimeStamp"); at != std::string::npos;
         at = pdf.find("/Type /DocTimeStamp", at + 1)) {
        size_t end = pdf.find("endobj", at);
        size_t open = pdf.find("/Contents <", at);
        if (open == std::string::npos || open > end)
            continue;
        size_t close = pdf.find('>', open);
        std::string hex, der;
        for (size_t i = open + 11; i < close; i++)
            if (isxdigit((unsigned char)pdf[i]))
                hex += pdf[i];
        for (size_t i = 0; i + 1 < hex.size(); i += 2)
            der += (char)std::stoi(hex.substr(i, 2), nullptr, 16);
        tokens.push_back(der);
    }
    return tokens;
}

/* Opens path with one password; 0 when it opened, else the code of the failure. */
int try_open(QPDF &q, const std::string &path, const std::string &password)
{
    try {
        q.setSuppressWarnings(true);
        q.processFile(path.c_str(), password.c_str());
        return 0;
    } catch (QPDFExc &e) {
        if (e.getErrorCode() == qpdf_e_password)
            return ASDTST_E_PDF_USER_PASSWORD;
        if (e.getErrorCode() == qpdf_e_unsupported)
            return ASDTST_E_PDF_NOT_SUPPORT_SECURITY;
        return ASDTST_E_INVALID_PDF;
    } catch (std::exception &) {
        return ASDTST_E_INVALID_PDF;
    }
}

/* Opens the input with the owner password, then the user one; a document opened with the user
 * password alone must allow changes. */
int open_input(const Doc &doc, const ASDTSTPDFPasswordEx2 *pw, std::unique_ptr<QPDF> &out)
{
    std::string owner, user;
    if (pw) {
        owner.assign((const char *)pw->owner_password, std::min<size_t>(pw->owner_password_len, 127));
        user.assign((const char *)pw->user_password, std::min<size_t>(pw->user_password_len, 127));
    }
    int rc = ASDTST_E_PDF_USER_PASSWORD;
    for (const std::string *password : {&owner, &user}) {
        auto q = std::make_unique<QPDF>();
        int r = try_open(*q, doc.path, *password);
        if (r != 0) {
            if (r != ASDTST_E_PDF_USER_PASSWORD)
                return r;
            continue;
        }
        if (!q->isEncrypted() || q->ownerPasswordMatched() || q->allowModifyOther()) {
            out = std::move(q);
            return ASDTST_RESULT_SUCCESS;
        }
        rc = ASDTST_E_PDF_OWNER_PASSWORD;
    }
    return rc;
}

int check_seal(const ASDTSTPDFImprint &im)
{
    if (im.imprint_type == 1)
        return ASDTST_RESULT_SUCCESS;
    if (im.imprint_type != 2 && im.imprint_type != 3)
        return ASDTST_E_INVALID_IMPRINT_TYPE;
    if (im.tranceparency < 1 || im.tranceparency > 3)
        return ASDTST_E_INVALID_TRANSPARENCY;
    if (im.point.origin_type < 1 || im.point.origin_type > 2)
        return ASDTST_E_INVALID_ORIGIN;
    if (im.point.unit < 1 || im.point.unit > 3)
        return ASDTST_E_INVALID_UNIT;
    static const int dates[] = {1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 12, 13, 15};
    if (std::find(std::begin(dates), std::end(dates), im.date_format_no) == std::end(dates))
        return ASDTST_E_INVALID_DATE_FORMAT;
    if (im.time_format_no < 1 || im.time_format_no > 4)
        return ASDTST_E_INVALID_TIME_FORMAT;
    if (im.need_linkable != 0 && im.need_linkable != 1)
        return ASDTST_E_INVALID_LINKABLE;
    return ASDTST_RESULT_SUCCESS;
}

/* The seal's page must exist (a page past the last is the last) and its position lie on it. */
int check_position(QPDF &q, const ASDTSTPDFImprint &im)
{
    if (im.imprint_type == 1)
        return ASDTST_RESULT_SUCCESS;
    auto pages = QPDFPageDocumentHelper(q).getAllPages();
    if (im.page < 0 || pages.empty())
        return ASDTST_E_PAGE_NOT_FOUND;
    size_t index = std::min<size_t>((size_t)im.page, pages.size() - 1);
    auto box = pages[index].getMediaBox().getArrayAsRectangle();
    double scale = im.point.unit == 1 ? 72.0 / 25.4 : 1.0;
    if (im.point.x * scale > box.urx - box.llx || im.point.y * scale > box.ury - box.lly)
        return ASDTST_E_POSITION_OFF_PAGE;
    return ASDTST_RESULT_SUCCESS;
}

const Doc *doc_of(void *handle, unsigned access)
{
    const Doc *doc = static_cast<const Doc *>(handle);
    return doc && (doc->access & access) ? doc : nullptr;
}

struct Request {
    int commtype;
    void *license;
    const ASDTSTPDFCommParams *comm;
    const ASDTSTPDFInputFileParamsEx2 *input;
    const ASDTSTPDFOutputFileParams *output;
    const ASDTSTAPPTimeZone *timezone; /* NULL for an extension timestamp */
    const ASDTSTPDFImprint *imprint;
};

/* The steps both timestamp calls share: checks, input, output, token, incremental update. */
int stamp(const Request &r)
{
    const ASDTSTUProxy *proxy = static_cast<const ASDTSTUProxy *>(r.comm->proxy);
    int proxy_type = proxy ? proxy->type : PROXY_NO;
    if (proxy_type != PROXY_NO && proxy_type != PROXY_CUSTOM)
        return ASDTST_E_INVALID_PROXY_TYPE;
    if (r.commtype == COMM_TYPE_SAMLIB)
        return ASDTST_E_INVALID_LICENSE_HANDLE;
    if (r.commtype != COMM_TYPE_ANLIB)
        return ASDTST_E_INVALID_ARG;
    if (r.timezone) {
        if (r.timezone->timezone_id != 22 && r.timezone->timezone_id != 10)
            return ASDTST_E_INVALID_TIMEZONE_ID;
        int rc = check_seal(*r.imprint);
        if (rc != ASDTST_RESULT_SUCCESS)
            return rc;
    }

    const Doc *in = doc_of(r.input->doc, ACCESS_READ);
    const Doc *out = doc_of(r.output->doc, ACCESS_WRITE);
    if (!in || !out)
        return ASDTST_E_INVALID_PDF_DOC_HANDLE;
    std::unique_ptr<QPDF> q;
    int rc = open_input(*in, static_cast<const ASDTSTPDFPasswordEx2 *>(r.input->password), q);
    if (rc != ASDTST_RESULT_SUCCESS)
        return rc;
    std::string bytes;
    if (!read_file(in->path, bytes))
        return ASDTST_E_CAN_NOT_OPEN_FILE;
    if (r.timezone) {
        rc = check_position(*q, *r.imprint);
        if (rc != ASDTST_RESULT_SUCCESS)
            return rc;
    } else if (find_tokens(bytes).empty()) {
        return ASDTST_E_PDF_NO_TIMESTAMP_FOUND;
    }

    if (!(out->access & ACCESS_OVER_WRITE) && std::ifstream(out->path).good())
        return ASDTST_E_PDF_OUTPUT_FILE_ALREADY_EXISTS;

    unsigned char digest[SHA256_DIGEST_LENGTH];
    SHA256((const unsigned char *)bytes.data(), bytes.size(), digest);
    unsigned char *token = nullptr;
    size_t token_len = 0;
    rc = asdtst_request_token(r.comm->address, r.comm->comm_timeout, proxy_type,
                              proxy ? proxy->address : "", proxy ? proxy->proxy_user.user : "",
                              proxy ? proxy->proxy_user.password : "", SHA256_OID, digest,
                              sizeof digest, 1, 1, &token, &token_len);
    if (rc != ASDTST_RESULT_SUCCESS)
        return rc;

    QPDFObjectHandle trailer = q->getTrailer();
    long long number = trailer.getKey("/Size").getIntValue();
    size_t startxref = bytes.rfind("startxref");
    long long prev = startxref == std::string::npos ? 0 : atoll(bytes.c_str() + startxref + 9);

    std::ostringstream dict;
    dict << "<< /Type /DocTimeStamp /Filter /Adobe.PPKLite /SubFilter /ETSI.RFC3161 /ByteRange [0 "
         << bytes.size() << " 0 0] /Contents <";
    char hex[3];
    for (size_t i = 0; i < token_len; i++) {
        snprintf(hex, sizeof hex, "%02X", token[i]);
        dict << hex;
    }
    free(token);
    dict << ">";
    if (r.timezone) {
        const ASDTSTPDFImprint &im = *r.imprint;
        dict << " /TimeZone " << r.timezone->timezone_id << " /ImprintType " << im.imprint_type
             << " /Transparency " << im.tranceparency << " /Page " << im.page << " /Unit "
             << im.point.unit << " /Origin " << im.point.origin_type << " /X " << im.point.x
             << " /Y " << im.point.y << " /DateFormat " << im.date_format_no << " /TimeFormat "
             << im.time_format_no << " /Linkable " << im.need_linkable;
    }
    dict << " >>";

    std::ostringstream update;
    size_t object_at = bytes.size() + 1;
    update << "\n" << number << " 0 obj\n" << dict.str() << "\nendobj\n";
    size_t xref_at = bytes.size() + update.str().size();
    char entry[32];
    snprintf(entry, sizeof entry, "%010zu 00000 n \n", object_at);
    update << "xref\n" << number << " 1\n" << entry << "trailer\n<< /Size " << number + 1
           << " /Prev " << prev << " /Root " << trailer.getKey("/Root").unparse();
    if (trailer.hasKey("/Encrypt"))
        update << " /Encrypt " << trailer.getKey("/Encrypt").unparse();
    if (trailer.hasKey("/ID"))
        update << " /ID " << trailer.getKey("/ID").unparse();
    update << " >>\nstartxref\n" << xref_at << "\n%%EOF\n";

    std::ofstream file(out->path, std::ios::binary | std::ios::trunc);
    if (!file)
        return ASDTST_E_CAN_NOT_OPEN_FILE;
    file << bytes << update.str();
    return file.good() ? ASDTST_RESULT_SUCCESS : ASDTST_E_CAN_NOT_OPEN_FILE;
}

/* What both timestamp calls check first; the out handle is not used and is set to 0. */
int check_call(int mode, const void *params, int *handle)
{
    if (handle)
        *handle = 0;
    if (!params)
        return ASDTST_E_INVALID_POINTER;
    return mode == GENERATION_NORMAL ? ASDTST_RESULT_SUCCESS : ASDTST_E_INVALID_ARG;
}

} // namespace

extern "C" {

int ASDTSTPDFDocOpenFile(const char *path, unsigned access, void **handle)
{
    if (!path || !handle)
        return ASDTST_E_INVALID_POINTER;
    *handle = nullptr;
    if (!(access & (ACCESS_READ | ACCESS_WRITE)))
        return ASDTST_E_INVALID_ARG;
    if ((access & ACCESS_READ) && !std::ifstream(path, std::ios::binary).good())
        return ASDTST_E_CAN_NOT_OPEN_FILE;
    *handle = new Doc{path, access};
    return ASDTST_RESULT_SUCCESS;
}

void ASDTSTPDFDocClose(void *handle)
{
    delete static_cast<Doc *>(handle);
}

int ASDTSTPDFCreateTimeStampEx4(int mode, ASDTSTPDFCreationParamsEx4 *params, int *handle,
                                void *reserved)
{
    (void)reserved;
    int rc = check_call(mode, params, handle);
    if (rc != ASDTST_RESULT_SUCCESS)
        return rc;
    return stamp({params->commtype, params->license, &params->comm, &params->input_file,
                  &params->output_file, &params->timezone, &params->imprint});
}

int ASDTSTPDFCreateLTVTimeStampEx2(int mode, ASDTSTPDFLTVCreationParamsEx *params, int *handle,
                                   void *reserved)
{
    (void)reserved;
    int rc = check_call(mode, params, handle);
    if (rc != ASDTST_RESULT_SUCCESS)
        return rc;
    return stamp({params->commtype, params->license, &params->comm, &params->input_file,
                  &params->output_file, nullptr, nullptr});
}

int ASDTSTPDFGetTimeStampListEx2(ASDTSTPDFInputFileParamsEx2 *input, ASDTSTPDFTimeStampListEx *head)
{
    if (!input || !head)
        return ASDTST_E_INVALID_POINTER;
    memset(head, 0, sizeof *head);
    const Doc *doc = doc_of(input->doc, ACCESS_READ);
    if (!doc)
        return ASDTST_E_INVALID_PDF_DOC_HANDLE;
    std::string bytes;
    if (!read_file(doc->path, bytes))
        return ASDTST_E_CAN_NOT_OPEN_FILE;
    ASDTSTPDFTimeStampListEx *node = head;
    for (const std::string &token : find_tokens(bytes)) {
        if (node->token.buf) {
            node->next = static_cast<ASDTSTPDFTimeStampListEx *>(calloc(1, sizeof *node));
            node = node->next;
        }
        node->token.buf = malloc(token.size() ? token.size() : 1);
        memcpy(node->token.buf, token.data(), token.size());
        node->token.buf_len = (uint32_t)token.size();
    }
    return ASDTST_RESULT_SUCCESS;
}

void ASDTSTPDFFreeTimeStampListEx(ASDTSTPDFTimeStampListEx *head)
{
    if (!head)
        return;
    free(head->token.buf);
    for (ASDTSTPDFTimeStampListEx *node = head->next, *next; node; node = next) {
        next = node->next;
        free(node->token.buf);
        free(node);
    }
    memset(head, 0, sizeof *head);
}

} // extern "C"
